// Stand-in for the MP8036multi controller, which these machines can't have: a plain program, not
// the device's firmware. It listens on a Unix domain socket, speaks the LibUsbDotNet replacement's
// frames, prints each packet it receives in hex and answers as the configurator reads the answers.
// Start: dotnet run --project stubs/MP8036multiDevice -- <socket path> [firmware]
namespace MP8036multiDevice
{
    using LibUsbDotNet.Main;
    using System;
    using System.IO;
    using System.Net.Sockets;

    internal class Program
    {
        private const uint NotSet = uint.MaxValue;
        private static bool FirmwareMode;
        private static uint Time = NotSet;
        private static uint Date = NotSet;
        /// <summary>
        /// Time and date of the last power-on and power-off, zero while there is no record.
        /// </summary>
        private static uint[] PowerOnOff = new uint[4];
        private static bool[] Sensors = new bool[7];
        private static int NextBlock;

        private static void Main(string[] args)
        {
            FirmwareMode = (args.Length > 1) && (args[1] == "firmware");
            File.Delete(args[0]);
            using (Socket Listener = new Socket(AddressFamily.Unix, SocketType.Stream, ProtocolType.Unspecified))
            {
                Listener.Bind(new UnixDomainSocketEndPoint(args[0]));
                Listener.Listen(1);
                while (true)
                {
                    using (Socket Link = Listener.Accept())
                    {
                        Serve(Link);
                    }
                }
            }
        }

        private static void Serve(Socket Link)
        {
            PowerOnOff[0] = (Time == NotSet) ? 0 : Time;
            PowerOnOff[1] = (Time == NotSet) ? 0 : Date;
            NextBlock = 0;
            // Vendor 0x0483 and product 0xA1AE, little-endian.
            Frames.Write(Link, new byte[] { 0x83, 0x04, 0xAE, 0xA1 }, 0);
            byte[] Packet = new byte[64];
            int Length;
            while (Frames.Read(Link, Packet, 0, out Length) == ErrorCode.None)
            {
                Console.WriteLine(BitConverter.ToString(Packet, 0, Length).Replace('-', ' '));
                Frames.Write(Link, Answer(Packet), 0);
            }
            PowerOnOff[2] = (Time == NotSet) ? 0 : Time;
            PowerOnOff[3] = (Time == NotSet) ? 0 : Date;
        }

        private static byte[] Answer(byte[] Packet)
        {
            byte[] Reply = new byte[48];
            Reply[47] = 0xBC;
            uint Value = BitConverter.ToUInt32(Packet, 6);
            int Slot = Packet[7];
            if (FirmwareMode)
            {
                if ((Packet[0] == 10) && (Packet[1] == 160))
                {
                    Reply[0] = 0xA1;
                }
                else if (Packet[0] == 0xFF)
                {
                    // Blocks must come in order of their 16-bit numbers.
                    bool IsNext = (Packet[2] | (Packet[3] << 8)) == NextBlock;
                    Reply[0] = IsNext ? (byte)0xAE : (byte)0xEB;
                    NextBlock += IsNext ? 1 : 0;
                }
                else if (Packet[0] == 1)
                {
                    NextBlock = 0;
                }
            }
            else if ((Packet[0] == 10) && (Packet[1] == 160))
            {
                // Configuration mode, firmware v1.2, the clock, then the power-on and -off records.
                Reply[0] = 0xA2;
                Reply[1] = 0x12;
                Put(Reply, 2, Time, Date, PowerOnOff[0], PowerOnOff[1], PowerOnOff[2], PowerOnOff[3]);
            }
            else if ((Packet[0] == 10) && (Packet[1] == 3))
            {
                if (Packet[3] == 0)
                {
                    Time = Value;
                }
                else
                {
                    Date = Value;
                }
            }
            else if ((Packet[0] == 8) && (Packet[1] == 0))
            {
                // The count of sensors in use, then a pair for each slot: 0x28 when in use, status 0.
                for (int i = 0; i < Sensors.Length; i++)
                {
                    Reply[0] += Sensors[i] ? (byte)1 : (byte)0;
                    Reply[1 + 2 * i] = Sensors[i] ? (byte)0x28 : (byte)0;
                }
            }
            else if (Packet[0] == 8)
            {
                if (Packet[1] <= 3)
                {
                    Sensors[Slot] = Packet[1] != 2;
                }
                else if (Sensors[Slot] && (Packet[1] == 4))
                {
                    // (20 + slot) °C in 1/16 °C steps.
                    Put(Reply, 0, (uint)((20 + Slot) * 16));
                }
                else if (Sensors[Slot])
                {
                    Put(Reply, 0, 0x00FF0028u | ((uint)Slot << 8));
                }
            }
            else if ((Packet[0] == 9) && (Packet[1] == 3))
            {
                // (channel + 1) * 1.2345 in 1/10000 units.
                Put(Reply, 0, (uint)((Slot + 1) * 12345));
            }
            return Reply;
        }

        private static void Put(byte[] Reply, int Start, params uint[] Values)
        {
            for (int i = 0; i < Values.Length; i++)
            {
                BitConverter.GetBytes(Values[i]).CopyTo(Reply, Start + 4 * i);
            }
        }
    }
}
