/*
 * Helpers for tests: Run launches the built configurator through dotnet in a chosen working
 * folder, writes the given input and checks that it exits with code 0, and the others split its
 * output, write Windows-1251 files and make fresh temporary folders.
 */
namespace MP8036multi.Tests
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Text;
    using Xunit;

    /// <summary>
    /// Starts the built configurator as a user does, types the lines on its standard input (left
    /// open, so only ВЫХОД ends it) and returns what it printed.
    /// </summary>
    internal static class ProgramRunner
    {
        public static string Run(string Input, string WorkDir = null, string Socket = null)
        {
            ProcessStartInfo Info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "MP8036multi.dll"))
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                StandardInputEncoding = new UTF8Encoding(false),
                StandardOutputEncoding = Encoding.UTF8,
                WorkingDirectory = WorkDir ?? AppContext.BaseDirectory
            };
            // The inherited variable is removed first, so the child sees USB_DEVICE_SOCKET only
            // when Socket is given.
            Info.Environment.Remove("USB_DEVICE_SOCKET");
            if (Socket != null)
            {
                Info.Environment["USB_DEVICE_SOCKET"] = Socket;
            }
            using (Process Configurator = Process.Start(Info))
            {
                // Both streams are read before any input is written, so the child cannot block on
                // a full output pipe while the test waits on it.
                var Output = Configurator.StandardOutput.ReadToEndAsync();
                var Errors = Configurator.StandardError.ReadToEndAsync();
                Configurator.StandardInput.Write(Input);
                Configurator.StandardInput.Flush();
                // After 60 seconds the whole process tree is killed and the test fails with the
                // output read so far.
                if (!Configurator.WaitForExit(60000))
                {
                    Configurator.Kill(true);
                    Assert.Fail("The program did not end:\n" + Output.Result);
                }
                Assert.True(Configurator.ExitCode == 0, Output.Result + Errors.Result);
                return Output.Result;
            }
        }

        public static string[] Lines(string Output)
        {
            // Splits only on '\n', so any '\r' stays at the end of a line; empty lines are
            // dropped.
            return Output.Split('\n', StringSplitOptions.RemoveEmptyEntries);
        }

        public static void WriteCp1251(string FilePath, string Text)
        {
            // The code-page provider must be registered before GetEncoding(1251) can resolve on
            // .NET.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            File.WriteAllText(FilePath, Text, Encoding.GetEncoding(1251));
        }

        public static string NewFolder()
        {
            // The "N" format gives 32 hex digits with no dashes, so each call gets a folder of its
            // own.
            string Folder = Path.Combine(Path.GetTempPath(), "mp" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            return Folder;
        }
    }
}
