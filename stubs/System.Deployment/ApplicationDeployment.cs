// Stand-in for ClickOnce's System.Deployment.Application.ApplicationDeployment, which Mono's
// System.Deployment lacks. Only the member Sofa calls is here.
namespace System.Deployment.Application
{
    public sealed class ApplicationDeployment
    {
        private ApplicationDeployment() { }

        /// <summary>
        /// False: no process that runs here was started through ClickOnce.
        /// </summary>
        public static bool IsNetworkDeployed
        {
            get { return false; }
        }
    }
}
