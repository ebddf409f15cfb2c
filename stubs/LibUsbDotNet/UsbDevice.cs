// Stand-in for the LibUsbDotNet library, which no registry here serves: the device and its bulk
// endpoints, reached over the Unix domain socket named by USB_DEVICE_SOCKET. The device there
// first sends a frame with its vendor and product IDs (16 bits each, little-endian).
namespace LibUsbDotNet
{
    using LibUsbDotNet.Main;
    using System;
    using System.Net.Sockets;

    public interface IUsbDevice
    {
        bool SetConfiguration(byte Config);
        bool ClaimInterface(int InterfaceID);
        bool ReleaseInterface(int InterfaceID);
    }

    public class UsbDevice : IUsbDevice
    {
        private Socket Link;

        private UsbDevice(Socket Link)
        {
            this.Link = Link;
        }

        public bool IsOpen
        {
            get { return Link != null; }
        }

        /// <summary>
        /// Returns null when USB_DEVICE_SOCKET is unset, nothing listens there or the device's IDs
        /// are not the finder's.
        /// </summary>
        public static UsbDevice OpenUsbDevice(UsbDeviceFinder Finder)
        {
            string Path = Environment.GetEnvironmentVariable("USB_DEVICE_SOCKET");
            if (string.IsNullOrEmpty(Path))
            {
                return null;
            }
            Socket Link = new Socket(AddressFamily.Unix, SocketType.Stream, ProtocolType.Unspecified);
            try
            {
                Link.Connect(new UnixDomainSocketEndPoint(Path));
                byte[] Ids = new byte[4];
                int Length;
                if ((Frames.Read(Link, Ids, 5000, out Length) == ErrorCode.None) && (Length == 4) &&
                    ((Ids[0] | (Ids[1] << 8)) == Finder.Vid) && ((Ids[2] | (Ids[3] << 8)) == Finder.Pid))
                {
                    return new UsbDevice(Link);
                }
            }
            catch (SocketException)
            {
            }
            Link.Dispose();
            return null;
        }

        public static void Exit()
        {
        }

        public bool SetConfiguration(byte Config)
        {
            return IsOpen;
        }

        public bool ClaimInterface(int InterfaceID)
        {
            return IsOpen;
        }

        public bool ReleaseInterface(int InterfaceID)
        {
            return IsOpen;
        }

        public UsbEndpointReader OpenEndpointReader(ReadEndpointID ID)
        {
            return new UsbEndpointReader(Link);
        }

        public UsbEndpointWriter OpenEndpointWriter(WriteEndpointID ID)
        {
            return new UsbEndpointWriter(Link);
        }

        public void Close()
        {
            Link.Dispose();
            Link = null;
        }
    }

    public class UsbEndpointReader
    {
        private readonly Socket Link;

        internal UsbEndpointReader(Socket Link)
        {
            this.Link = Link;
        }

        public ErrorCode Read(byte[] Buffer, int TimeOut, out int Length)
        {
            return Frames.Read(Link, Buffer, TimeOut, out Length);
        }

        /// <summary>
        /// Drops the frames that have already arrived.
        /// </summary>
        public void ReadFlush()
        {
            int Length;
            while ((Link.Available > 0) && (Frames.Read(Link, new byte[0], 0, out Length) == ErrorCode.None))
            {
            }
        }
    }

    public class UsbEndpointWriter
    {
        private readonly Socket Link;

        internal UsbEndpointWriter(Socket Link)
        {
            this.Link = Link;
        }

        public ErrorCode Write(byte[] Buffer, int TimeOut, out int Length)
        {
            ErrorCode Result = Frames.Write(Link, Buffer, TimeOut);
            Length = (Result == ErrorCode.None) ? Buffer.Length : 0;
            return Result;
        }
    }
}
