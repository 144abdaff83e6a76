#!/usr/bin/env python3
"""Stand-in for the VIN lookup service (www.vin-lookup.example/ext/makerParser.php)
and the makers' VIN pages, which can't be reached here.

It is an HTTP proxy on 127.0.0.1 that answers for those hosts itself: the program
reaches it through the http_proxy setting, its URLs unchanged.
  python3 stubs/vin_lookup.py               serves on 127.0.0.1:8765 until stopped
  python3 stubs/vin_lookup.py COMMAND...    serves on a free port while COMMAND runs
                                            with http_proxy pointing here
Each request it takes is printed and kept; GET http://127.0.0.1:PORT/record lists
them as JSON lines (viUpdates with sdKey, VIN and result).
"""
import json
import os
import subprocess
import sys
import threading
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, urlsplit

LOOKUP_URL = "http://www.vin-lookup.example/ext/makerParser.php"
# WMI (the VIN's first three characters) -> maker; its page requires the headers X-Maker-Client and Referer
MAKERS = {
    "KMH": ("hyundai", "Hyundai"),
    "KNA": ("kia", "Kia"),
    "KPT": ("ssangyong", "SsangYong"),
    "KLA": ("gmkorea", "GM Korea"),
}
YEAR_CODES = "ABCDEFGHJKLMNPRSTVWXY"  # A = 2010 ... Y = 2030; 1 ... 9 = 2001 ... 2009
record = []


def maker_url(key):
    return "http://%s.maker.example/vin/search" % key


def model_year(vin):
    code = vin[9:10].upper()
    if code and code in YEAR_CODES:
        return str(2010 + YEAR_CODES.index(code))
    if code.isdigit() and code != "0":
        return str(2000 + int(code))
    return "unknown"


def maker_page(vin, name):
    return ("<html><body><table>"
            "<tr><th>VIN</th><td>%s</td></tr><tr><th>Maker</th><td>%s</td></tr>"
            "<tr><th>Model year</th><td>%s</td></tr>"
            "</table></body></html>") % (vin, name, model_year(vin))


class Handler(BaseHTTPRequestHandler):
    def answer(self, status, body, kind="application/json"):
        data = body.encode("utf-8")
        self.send_response(status)
        self.send_header("Content-Type", kind + "; charset=utf-8")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def keep(self, entry):
        entry["url"] = self.path
        record.append(entry)
        print(json.dumps(entry, ensure_ascii=False), flush=True)

    def do_GET(self):
        if self.path == "/record":
            self.answer(200, "".join(json.dumps(e, ensure_ascii=False) + "\n" for e in record))
        else:
            self.answer(404, "not served by the stand-in", "text/plain")

    def do_POST(self):
        url = urlsplit(self.path)
        body = self.rfile.read(int(self.headers.get("Content-Length") or 0)).decode("utf-8")
        if self.path.split("?")[0] == LOOKUP_URL:
            form = {k: v[0] for k, v in parse_qs(body, keep_blank_values=True).items()}
            self.lookup(form.get("mode"), form.get("viNumber", ""), form)
            return
        for key, name in MAKERS.values():
            if url.netloc == urlsplit(maker_url(key)).netloc:
                vin = parse_qs(url.query).get("vin", [""])[0]
                allowed = self.headers.get("X-Maker-Client") == key and self.headers.get("Referer") == maker_url(key)
                self.keep({"maker": key, "viNumber": vin, "status": 200 if allowed else 403})
                if allowed:
                    self.answer(200, maker_page(vin, name), "text/html")
                else:
                    self.answer(403, "headers X-Maker-Client and Referer required", "text/plain")
                return
        self.answer(404, "not served by the stand-in", "text/plain")

    def lookup(self, mode, vin, form):
        entry = {"mode": mode, "viNumber": vin}
        maker = MAKERS.get(vin[:3].upper())
        if mode == "request":
            answer = {"viNumber": vin}
            if maker:
                answer["maker_header"] = {
                    "url": maker_url(maker[0]),
                    "header": ["X-Maker-Client: " + maker[0], "Referer: " + maker_url(maker[0]), "Accept: text/html"],
                    "data": "vin=",
                    "user_agent": "Mozilla/5.0",
                    "post": "vin=" + vin,
                    "referer": maker_url(maker[0]),
                }
        else:
            ok = mode == "viUpdate" and maker is not None and form.get("htmldata") == maker_page(vin, maker[1])
            answer = {"result": "OK" if ok else "FAIL"}
            entry.update(sdKey=form.get("viFlag"), result=answer["result"])
        self.keep(entry)
        self.answer(200, json.dumps(answer))

    def log_message(self, format, *args):
        pass


def main():
    command = sys.argv[1:]
    server = ThreadingHTTPServer(("127.0.0.1", 0 if command else 8765), Handler)
    proxy = "http://127.0.0.1:%d" % server.server_address[1]
    if not command:
        print("VIN lookup stand-in: start the program with http_proxy=" + proxy, flush=True)
        server.serve_forever()
    threading.Thread(target=server.serve_forever, daemon=True).start()
    return subprocess.call(command, env=dict(os.environ, http_proxy=proxy))


if __name__ == "__main__":
    sys.exit(main())
