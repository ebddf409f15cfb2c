// Stand-in for the LibUsbDotNet library, which no registry here serves: the finder, the codes and
// the frames that carry each bulk transfer over the Unix domain socket named by USB_DEVICE_SOCKET.
// A frame is its length as 4 little-endian bytes, then its bytes.
namespace LibUsbDotNet.Main
{
    using System;
    using System.Net.Sockets;

    public enum ErrorCode
    {
        None,
        NotSupported,
        IoFailed
    }

    public enum ReadEndpointID
    {
        Ep01 = 0x81
    }

    public enum WriteEndpointID
    {
        Ep01 = 0x01
    }

    public class UsbDeviceFinder
    {
        public readonly int Vid;
        public readonly int Pid;

        public UsbDeviceFinder(int Vid, int Pid)
        {
            this.Vid = Vid;
            this.Pid = Pid;
        }
    }

    /// <summary>
    /// Sends and receives whole frames; used by the replacement and by the device stand-in.
    /// </summary>
    public static class Frames
    {
        public static ErrorCode Write(Socket Link, byte[] Buffer, int TimeOut)
        {
            try
            {
                Link.SendTimeout = TimeOut;
                Link.Send(BitConverter.GetBytes(Buffer.Length));
                Link.Send(Buffer);
                return ErrorCode.None;
            }
            catch (Exception Ex) when (Ex is SocketException || Ex is ObjectDisposedException)
            {
                return ErrorCode.IoFailed;
            }
        }

        /// <summary>
        /// Waits up to TimeOut ms (0 waits for ever) for one frame and copies as much of it as
        /// Buffer holds; a closed link or a timeout gives IoFailed.
        /// </summary>
        public static ErrorCode Read(Socket Link, byte[] Buffer, int TimeOut, out int Length)
        {
            Length = 0;
            try
            {
                Link.ReceiveTimeout = TimeOut;
                byte[] Header = new byte[4];
                if (!Receive(Link, Header))
                {
                    return ErrorCode.IoFailed;
                }
                byte[] Frame = new byte[BitConverter.ToInt32(Header, 0)];
                if (!Receive(Link, Frame))
                {
                    return ErrorCode.IoFailed;
                }
                Length = Math.Min(Frame.Length, Buffer.Length);
                Array.Copy(Frame, Buffer, Length);
                return ErrorCode.None;
            }
            catch (Exception Ex) when (Ex is SocketException || Ex is ObjectDisposedException)
            {
                return ErrorCode.IoFailed;
            }
        }

        private static bool Receive(Socket Link, byte[] Buffer)
        {
            for (int Got = 0, Step; Got < Buffer.Length; Got += Step)
            {
                Step = Link.Receive(Buffer, Got, Buffer.Length - Got, SocketFlags.None);
                if (Step == 0)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
