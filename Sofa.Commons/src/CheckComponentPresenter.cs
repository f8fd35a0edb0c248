/*
 * Launches an application through its per-user .appref-ms shortcut and reads its progress over the
 * shared named pipe while a check view is shown on top. If the application asks for confirmation,
 * a modal OK/Cancel window sends the answer back over the pipe, and the pipe is read again. After
 * the pipe is closed, an "XMLNeedsUpdate" report causes a second launch and one more read on a
 * fresh pipe connection. A failed launch makes the check return false; every other path returns
 * true.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using log4net;
using System.Reflection;

namespace Sofa.Commons
{
    public class CheckComponentPresenter
    {
        /// <summary>
        /// View that displays pipe progress; it is cast to UIElement for visibility, z-order and
        /// finding the owner window.
        /// </summary>
        private ICheckApplicationView checkApplicationView;
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);


        public CheckComponentPresenter(ICheckApplicationView checkApplicationView)
        {
            this.checkApplicationView = checkApplicationView;
        }

        /// <summary>
        /// Returns false only when a launch fails; the text the application reports never changes a
        /// true result, it only decides whether to confirm or relaunch.
        /// </summary>
        public bool CheckApplication(CmpModel cmpModelExt)
        {
            Log.Debug(string.Format("BEGIN: Checking application '{0}'.", cmpModelExt.ProductName));

            bool result = RunComponent(cmpModelExt);
            if (!result)
            {
                return false;
            }

            ((UIElement)checkApplicationView).Visibility = Visibility.Visible;
            // A z-index of 99 keeps the check view above sibling elements of the same Panel that
            // have lower z-indices.
            Panel.SetZIndex((UIElement)checkApplicationView, 99);

            // The first access to PipeServer.Instance blocks until the application connects;
            // ListenTo then reads until "EOT_End" or the end of the stream and returns the last
            // control word it saw, or "".
            String indata = PipeServer.Instance.ListenTo(checkApplicationView);
            Log.Debug(string.Format("Waiting for application '{0}' checking for updates.", cmpModelExt.ProductName));

            if (indata == "AskForConfirmation")
            {
                // If looking up the owner window fails, the error is ignored and the window is
                // shown without an owner.
                IOKCancelUpdate window = checkApplicationView.NewOKCancelUpdate();
                try
                {
                    ((Window)window).Owner = Utils.TryFindParent<Window>((UIElement)checkApplicationView);
                }
                catch { }

                // Only a DoModal result of 1 sends "OK"; any other result sends "Cancel".
                if (window.DoModal() == 1)
                    PipeServer.Instance.Send("OK");
                else
                    PipeServer.Instance.Send("Cancel");

                // The same end marker that ListenTo stops on closes the reply, and then the
                // application's next report is read.
                PipeServer.Instance.Send("EOT_End");
                indata = PipeServer.Instance.ListenTo(checkApplicationView);
            }

            // ClosePipe clears the singleton, so any later Instance access creates a new pipe
            // server and waits for a new client.
            PipeServer.Instance.ClosePipe();
            Log.Debug(string.Format("END: Checking application '{0}': Successful", cmpModelExt.ProductName));

            if (indata == "XMLNeedsUpdate")
            {
                Log.Debug(string.Format("BEGIN: Application '{0}' was updated: Module verification starting", cmpModelExt.ProductName));

                // After an update the application is launched again and its second report is read.
                // A failed relaunch returns false, as a failed first launch does; the report is
                // ignored.
                if (!RunComponent(cmpModelExt)) return false;
                // Because the pipe was closed above, this read runs on a new server that waits for
                // the relaunched application to connect.
                indata = PipeServer.Instance.ListenTo(checkApplicationView);
                PipeServer.Instance.ClosePipe();
                Log.Debug(string.Format("END: Application '{0}' was updated: Module verification successful", cmpModelExt.ProductName));
            }
            return true;
        }

        /// <summary>
        /// Builds the path from the roaming application data folder, for example ProductName "Crm"
        /// gives "%APPDATA%\Sofa\Crm.appref-ms". If Start throws, it logs the error, asks whether
        /// to delete the application, and returns false.
        /// </summary>
        private bool RunComponent(CmpModel cmpModelExt)
        {
            Log.Debug(string.Format("BEGIN: Launching application '{0}' to check for updates.", cmpModelExt.ProductName));

            System.Diagnostics.Process process = new System.Diagnostics.Process();
            string productName = cmpModelExt.ProductName;
            string fullPath = System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\Sofa\\" + productName + ".appref-ms";

            process.StartInfo.FileName = fullPath;

            try
            {
                process.Start();
                Log.Debug(string.Format("END: Launching application '{0}' with path '{1}' to check for updates: Successful.", cmpModelExt.ProductName, fullPath));
            }
            catch (Exception ex)
            {
                Log.Error(string.Format("Launching application '{0}' with path '{1}' to check for updates: An error occured in 'process.Start'.", cmpModelExt.ProductName, fullPath));
                Log.Error(string.Format("Error message: {0}", ex.Message));
                Utils.AskForApplicationDeletion(cmpModelExt.ProductName);
                return false;
            }
            finally
            {
                // Dispose releases only this Process object; the launched application keeps
                // running.
                process.Dispose();
            }
            return true;
        }
    }
}
