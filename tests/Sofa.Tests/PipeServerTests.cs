/*
 * Drives PipeServer against a real named-pipe client: one task plays the application writing lines
 * to wpfContainerPipe, another runs the server side and then closes the pipe. The tests check
 * which word ListenTo returns, which progress text reaches the view, and that answers sent back
 * arrive in order.
 */
using System;
using System.IO;
using System.IO.Pipes;
using System.Threading.Tasks;
using Sofa.Commons;
using Xunit;

namespace Sofa.Tests
{
    /// <summary>
    /// The application being checked, on the other end of wpfContainerPipe.
    /// </summary>
    public class PipeServerTests
    {
        /// <summary>
        /// Keeps the data context that ListenTo hands over; the window factories throw, so a test
        /// fails if listening asks for a window.
        /// </summary>
        private class RecordingView : ICheckApplicationView
        {
            public StringDataClass Data;
            public IOKCancelUpdate NewOKCancelUpdate() { throw new NotSupportedException(); }
            public IOKModalWindow NewOKModalWindow(string text) { throw new NotSupportedException(); }
            public void SetDataContext(object o) { Data = (StringDataClass)o; }
            public void RefreshView() { }
        }

        /// <summary>
        /// Runs the client on its own thread while this one listens, and gives what the client read.
        /// </summary>
        private static string Check(Func<StreamReader, StreamWriter, string> client, Action<PipeServer> server)
        {
            Task<string> application = Task.Run(() =>
            {
                using (NamedPipeClientStream pipe = new NamedPipeClientStream(".", "wpfContainerPipe", PipeDirection.InOut))
                {
                    // Waits up to ten seconds for the server to listen; AutoFlush pushes each
                    // WriteLine through the pipe at once rather than when the writer's buffer
                    // fills.
                    pipe.Connect(10000);
                    StreamWriter writer = new StreamWriter(pipe) { AutoFlush = true };
                    return client(new StreamReader(pipe), writer);
                }
            });
            Task container = Task.Run(() =>
            {
                server(PipeServer.Instance);
                PipeServer.Instance.ClosePipe();
            });
            // Bounds the whole exchange at twenty seconds, so a side that never ends fails the
            // test instead of hanging it; Result then surfaces any client exception.
            Assert.True(Task.WaitAll(new Task[] { application, container }, 20000));
            return application.Result;
        }

        [Fact]
        public void ListenToShowsTheProgressReturnsTheControlWordAndSendsTheAnswer()
        {
            RecordingView view = new RecordingView();
            string word = null;
            string answer = Check((reader, writer) =>
            {
                // Progress lines use both the INFO; and INFO: prefixes; the expected text keeps
                // the colon inside the last message and leaves out Connected.
                writer.WriteLine("INFO;Downloading");
                writer.WriteLine("INFO:Installing");
                writer.WriteLine("Connected");
                writer.WriteLine("INFO;Done at 10:30");
                writer.WriteLine("AskForConfirmation");
                writer.WriteLine("EOT_End");
                return reader.ReadLine() + "," + reader.ReadLine();
            }, pipeServer =>
            {
                word = pipeServer.ListenTo(view);
                pipeServer.Send("OK");
                pipeServer.Send("EOT_End");
            });

            Assert.Equal("AskForConfirmation", word);
            Assert.Equal("Loading the application ...\nDownloading\nInstalling\nDone at 10:30", view.Data.StringData);
            Assert.Equal("OK,EOT_End", answer);
        }

        [Fact]
        public void AClientThatLeavesWithoutEndOfTransmissionEndsTheListening()
        {
            string word = null;
            Check((reader, writer) =>
            {
                // The client returns at once and disposes its pipe without EOT_End; listening must
                // still end and return the word it read.
                writer.WriteLine("XMLNeedsUpdate");
                return "";
            }, pipeServer => word = pipeServer.ListenTo(new RecordingView()));

            Assert.Equal("XMLNeedsUpdate", word);
        }
    }
}
