/*
Stand-in for ClickOnce's System.Deployment, which Mono ships empty: only what
MainForm.appVerCheck uses. No program here is started by ClickOnce, so
CurrentDeployment always throws InvalidDeploymentException.
*/
using System;

namespace System.Deployment.Application
{
    public class DeploymentException : SystemException
    {
        public DeploymentException(String message) : base(message)
        {
        }
    }

    public class InvalidDeploymentException : DeploymentException
    {
        public InvalidDeploymentException(String message) : base(message)
        {
        }
    }

    public sealed class ApplicationDeployment
    {
        private ApplicationDeployment()
        {
        }

        public static ApplicationDeployment CurrentDeployment
        {
            get
            {
                // This stub always throws, even for a ClickOnce-started program, unlike .NET's,
                // which returns the current deployment there.
                throw new InvalidDeploymentException("Application is not installed.");
            }
        }

        public Version CurrentVersion { get; private set; }
    }
}
