/*
 * Server side of the named pipe "wpfContainerPipe", plus a text holder that notifies bindings when
 * it changes. Instance creates the server lazily under a lock, and creation blocks until a client
 * connects. ListenTo reads lines until "EOT_End" or the end of the stream, shows progress text in
 * the check view, and opens modal alerts for ERROR and WARN lines. Send writes single lines, and
 * ClosePipe closes the pipe and clears the singleton, so the next Instance access waits for a new
 * client.
 */
using System;
using System.IO;
using System.IO.Pipes;
using System.ComponentModel;
using System.Windows;

namespace Sofa.Commons
{
    class PipeServer
    {
        private static PipeServer m_Instance = null;

        /// <summary>
        /// Guards the lazy creation in Instance.
        /// </summary>
        private static readonly object s_InstanceLocker = new Object();
        private NamedPipeServerStream pipeServer;
        private StreamReader streamReader;
        private StreamWriter streamWriter;
        private StringDataClass stringDataClass = new StringDataClass() { StringData = "Loading the application ..." };

        private PipeServer()
        {
            pipeServer = new NamedPipeServerStream("wpfContainerPipe", PipeDirection.InOut);
            // WaitForConnection blocks the calling thread until a client connects.
            pipeServer.WaitForConnection();
            streamReader = new StreamReader(pipeServer);
            streamWriter = new StreamWriter(pipeServer);
            // AutoFlush sends each WriteLine to the client right away, without a separate Flush
            // call.
            streamWriter.AutoFlush = true;
        }

        internal static PipeServer Instance
        {
            get
            {
                lock (s_InstanceLocker)
                {
                    if (m_Instance == null)
                    {
                        m_Instance = new PipeServer();
                    }
                    return m_Instance;
                }
            }
        }

        internal string ListenTo(ICheckApplicationView checkApplicationView)
        {
            // The shared text is reset on each call, so a second listen starts again from the
            // loading message.
            checkApplicationView.SetDataContext(stringDataClass);
            stringDataClass.StringData = "Loading the application ...";
            checkApplicationView.RefreshView();

            string returnStr = "";
            string indata = streamReader.ReadLine();
            // The loop ends on the end marker or when ReadLine returns null because the client
            // closed the stream.
            while (indata != "EOT_End" & indata != null)
            {
                Console.WriteLine("Received from client: {0}", indata);
                if (indata != "")
                {
                    // If both control words arrive, the one that comes later wins, since returnStr
                    // is overwritten.
                    if (indata == "XMLNeedsUpdate" | indata == "AskForConfirmation")
                    {
                        returnStr = indata;
                    }
                    else
                    {
                        // Messages look like "LEVEL;text" or "LEVEL:text". Only the first
                        // separator splits, so the text keeps its own colons; a line with no
                        // separator is skipped.
                        String[] content = indata.Split(new[] { ';', ':' }, 2);
                        // For example, "INFO;Downloading: 50%" splits into "INFO" and
                        // "Downloading: 50%", and "ERROR;Disk full" shows an alert with the text
                        // "Disk full".
                        if (content.Length > 1 && content[1] != "")
                        {
                            if (content[0] == "ERROR")
                            {
                                Alert(content[1], checkApplicationView);
                            }
                            else if (content[0] == "WARN")
                            {
                                Alert(content[1], checkApplicationView);
                            }
                            else
                            {
                                // Each line is appended under the earlier ones, and the setter
                                // raises PropertyChanged so the bound view can update.
                                stringDataClass.StringData = stringDataClass.StringData + "\n" + content[1];
                                checkApplicationView.RefreshView();
                            }
                        }
                    }
                }
                indata = streamReader.ReadLine();
            }
            // Gives "" when no control word arrived before the end marker.
            return returnStr;

        }

        internal void Send(string s)
        {
            try
            {
                // Write errors, such as those from a client that has already disconnected, are
                // ignored.
                streamWriter.WriteLine(s);
            }
            catch
            {
            }
        }

        /// <summary>
        /// After this, Instance builds a fresh server, and older references must not be reused.
        /// </summary>
        internal void ClosePipe()
        {
            streamReader.Dispose();
            streamReader.Close();
            pipeServer.Close();
            m_Instance = null;
        }

        private static void Alert(string text, ICheckApplicationView checkApplicationView)
        {
            IOKModalWindow window = checkApplicationView.NewOKModalWindow(text);

            // The owner window is set only when a view is available, and a failed lookup is
            // ignored.
            if (checkApplicationView != null)
            {
                try
                {
                    ((Window)window).Owner = Utils.TryFindParent<Window>((UIElement)checkApplicationView);
                }
                catch { }
            }

            // Blocks until the user closes the alert, so reading the pipe pauses meanwhile.
            window.DoModal();
        }
    }

    /// <summary>
    /// Text holder whose StringData setter raises PropertyChanged on every assignment, even when
    /// the value is unchanged.
    /// </summary>
    class StringDataClass : INotifyPropertyChanged
    {
        private string stringData;
        public string StringData
        {
            get
            { return stringData; }
            set
            {
                stringData = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("StringData"));
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
