namespace MP8036multi.Tests
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Threading;

    /// <summary>
    /// Runs the device stand-in as its own process on a new socket and collects the packets it
    /// prints.
    /// </summary>
    internal sealed class DeviceStandIn : IDisposable
    {
        public readonly string Socket = Path.Combine(ProgramRunner.NewFolder(), "usb.sock");
        private readonly Process Device;
        private readonly StringBuilder Printed = new StringBuilder();

        public DeviceStandIn(bool Firmware = false)
        {
            ProcessStartInfo Info = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true };
            Info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "MP8036multiDevice.dll"));
            Info.ArgumentList.Add(Socket);
            if (Firmware)
            {
                Info.ArgumentList.Add("firmware");
            }
            Device = Process.Start(Info);
            Device.OutputDataReceived += (Sender, Line) => { lock (Printed) { Printed.AppendLine(Line.Data); } };
            Device.BeginOutputReadLine();
            for (int i = 0; (i < 100) && !File.Exists(Socket); i++)
            {
                Thread.Sleep(100);
            }
        }

        public string Run(string Input, string WorkDir = null)
        {
            return ProgramRunner.Run(Input, WorkDir, Socket);
        }

        /// <summary>
        /// Stops the stand-in and returns the packets it received, one hex line each.
        /// </summary>
        public string[] Packets()
        {
            Dispose();
            return ProgramRunner.Lines(Printed.ToString()).Select(Line => Line.Trim()).ToArray();
        }

        public void Dispose()
        {
            if (!Device.HasExited)
            {
                Device.Kill(true);
            }
            Device.WaitForExit();
        }

        /// <summary>
        /// A packet as the stand-in prints it: the given bytes, then zeros up to Size.
        /// </summary>
        public static string Hex(int Size, params byte[] Head)
        {
            byte[] Packet = new byte[Size];
            Head.CopyTo(Packet, 0);
            return BitConverter.ToString(Packet).Replace('-', ' ');
        }
    }
}
