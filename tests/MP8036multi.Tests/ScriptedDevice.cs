namespace MP8036multi.Tests
{
    using LibUsbDotNet.Main;
    using System;
    using System.IO;
    using System.Linq;
    using System.Net.Sockets;
    using System.Threading.Tasks;

    /// <summary>
    /// A device on a socket of its own, inside the test, that answers each packet as the test
    /// says: Answer gets the packet and returns the reply, or null to close the link. It takes one
    /// connection, for the device faults that the stand-in never shows.
    /// </summary>
    internal sealed class ScriptedDevice : IDisposable
    {
        public readonly string Socket = Path.Combine(ProgramRunner.NewFolder(), "usb.sock");
        private readonly Socket Listener = new Socket(AddressFamily.Unix, SocketType.Stream, ProtocolType.Unspecified);

        public ScriptedDevice(Func<byte[], byte[]> Answer)
        {
            Listener.Bind(new UnixDomainSocketEndPoint(Socket));
            Listener.Listen(1);
            Task.Run(() =>
            {
                using (Socket Link = Listener.Accept())
                {
                    Frames.Write(Link, new byte[] { 0x83, 0x04, 0xAE, 0xA1 }, 0);
                    byte[] Packet = new byte[64];
                    byte[] Answered;
                    int Length;
                    while ((Frames.Read(Link, Packet, 0, out Length) == ErrorCode.None) && ((Answered = Answer(Packet.Take(Length).ToArray())) != null))
                    {
                        Frames.Write(Link, Answered, 0);
                    }
                }
            });
        }

        public string Run(string Input, string WorkDir = null)
        {
            return ProgramRunner.Run(Input, WorkDir, Socket);
        }

        /// <summary>
        /// A complete 48-byte reply: the given bytes, then the end marker 0xBC in byte 47.
        /// </summary>
        public static byte[] Reply(params byte[] Head)
        {
            byte[] Answered = new byte[48];
            Head.CopyTo(Answered, 0);
            Answered[47] = 0xBC;
            return Answered;
        }

        public void Dispose()
        {
            Listener.Dispose();
        }
    }
}
