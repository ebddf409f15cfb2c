/*
 * Drives a console tool for one USB device, found by vendor and product ID. Main opens the device
 * and asks for its mode over endpoint 1. The reply starts either a firmware upload from a .bin
 * file or the configuration loop, which takes typed commands, command files and the sensor and ADC
 * menus. Without a device the same loop runs in demo mode, where lines are parsed but nothing is
 * sent. All sending goes through the shared static reader and writer, and the last transfer status
 * is kept in two shared fields; MP8036multiClose releases the device once the loop returns.
 */
namespace MP8036multi
{
    using LibUsbDotNet;
    using LibUsbDotNet.Main;
    using System;
    using System.IO;
    using System.Text;

    internal class Program
    {
        /// <summary>
        /// Built once from the vendor and product IDs in ConstValues and used only by the open call
        /// in Main.
        /// </summary>
        private static UsbDeviceFinder MP8036multiFinder = new UsbDeviceFinder(ConstValues.MP8036multi_VID, ConstValues.MP8036multi_PID);
        private static UsbDevice MP8036multiDev;
        /// <summary>
        /// Passed to every KeyWords and Messages lookup; Messages has tables only for RUS.
        /// </summary>
        private const byte Language = ConstValues.RUS;
        private static UsbEndpointWriter MP8036multiWriter;
        private static UsbEndpointReader MP8036multiReader;
        /// <summary>
        /// Status of the latest write and read, shared by every method. Senders preset them to
        /// NotSupported so that the retry checks and wait loops below treat a transfer as not yet
        /// done.
        /// </summary>
        private static ErrorCode MP8036multiUSBWriterError = ErrorCode.None;
        private static ErrorCode MP8036multiUSBReaderError = ErrorCode.None;
        /// <summary>
        /// Sent in byte 1 after SystemCMD to ask for the current mode. Byte 0 of the reply is then
        /// compared with the two mode values below, and any other value ends the program.
        /// </summary>
        private const byte GetDevModeCMD = 160;
        private const byte FirmwareUpdateMode = 0xa1;
        private const byte ConfigurationMode = 0xa2;
        /// <summary>
        /// Set only in Main when no device opens. It blocks the sensor and ADC menus and every send
        /// from ParseUserInput, so in demo mode lines are only parsed.
        /// </summary>
        private static bool DemoMode = false;
        /// <summary>
        /// 5 s for writes and 20 s for reads; the firmware update waits 0x1388 ms, 5 s, for each
        /// reply.
        /// </summary>
        private const int USBWriteTimeOut = 0x1388;
        private const int USBReadTimeOut = 0x4e20;
        /// <summary>
        /// Number of failed reads allowed while waiting for the reply to one firmware block.
        /// </summary>
        private const byte USBErrorMax = 10;

        private static void Main(string[] args)
        {
            // Makes legacy code pages available so that Encoding.GetEncoding(1251) in
            // MP8036multiConfigFromFile works on .NET Core and later, where only a few encodings
            // are built in.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            Console.ForegroundColor = ConstValues.WorkColor;
            // OpenUsbDevice returns null when no matching device is found or it cannot be opened;
            // both cases lead to demo mode.
            MP8036multiDev = UsbDevice.OpenUsbDevice(MP8036multiFinder);
            if (MP8036multiDev == null)
            {
                Messages.Info(KeyWords.GetInfoMessage(KeyWords.DemoModeInfoIndex, Language));
                DemoMode = true;
                // The loop runs here without a device, and MP8036multiClose is not called since
                // nothing was opened.
                MP8036multiConfiguration();
            }
            else
            {
                // Only IUsbDevice implementations need configuration 1 set and interface 0 claimed
                // before the endpoints are opened. For other devices the cast yields null and this
                // step is skipped.
                IUsbDevice WholeUsbDevice = MP8036multiDev as IUsbDevice;
                if (WholeUsbDevice != null)
                {
                    WholeUsbDevice.SetConfiguration(1);
                    WholeUsbDevice.ClaimInterface(0);
                }
                // Both directions use endpoint 1, and every later transfer in this class goes
                // through these two objects.
                MP8036multiReader = MP8036multiDev.OpenEndpointReader(ReadEndpointID.Ep01);
                MP8036multiWriter = MP8036multiDev.OpenEndpointWriter(WriteEndpointID.Ep01);
                // One buffer carries the request and then receives the reply, so after Read its
                // byte 0 is the mode and the following bytes are that mode's data.
                byte[] Cmd = new byte[ConstValues.USBMesLen];
                Cmd[0] = ConstValues.SystemCMD;
                Cmd[1] = GetDevModeCMD;
                int LenWriteOut = 0;
                int LenReadOut = 0;
                MP8036multiUSBWriterError = MP8036multiWriter.Write(Cmd, USBWriteTimeOut, out LenWriteOut);
                // Neither status is checked; a failed read leaves Cmd[0] at 10, which matches
                // neither mode, so the tool just closes.
                MP8036multiUSBReaderError = MP8036multiReader.Read(Cmd, USBReadTimeOut, out LenReadOut);
                if (Cmd[0] == FirmwareUpdateMode)
                {
                    Messages.Info(KeyWords.GetInfoMessage(KeyWords.FirmUpdateModeInfoIndex, Language));
                    MP8036multiFirmwareUpdate();
                }
                else
                {
                    if (Cmd[0] == ConfigurationMode)
                    {
                        Messages.Info(KeyWords.GetInfoMessage(KeyWords.ConfigModeInfoIndex, Language));
                        Messages.SetInfoColor();
                        // Byte 1 packs the version as two nibbles, high then low: 0x23 prints
                        // v2.3.
                        Console.WriteLine("Версия ПО устройства: v{0}.{1}", Cmd[1] >> 4, Cmd[1] & 15);
                        // Bytes 2 to 5 form a little-endian 32-bit time. All bits set means no
                        // time has been stored, and then no date or record is shown.
                        uint Time = Cmd[2] | ((uint) Cmd[3] << 8) | ((uint) Cmd[4] << 16) | ((uint) Cmd[5] << 24);
                        if (Time == uint.MaxValue)
                        {
                            Console.WriteLine("Время и дата не установлены");
                        }
                        else
                        {
                            // The date is read the same way from bytes 6 to 9, with bits 13 to 15
                            // cleared by the mask. Its bytes 0, 1 and 2 are printed in that order,
                            // separated by dots.
                            uint Date = (Cmd[6] | ((uint) Cmd[7] << 8) | ((uint) Cmd[8] << 16) | ((uint) Cmd[9] << 24)) & 0xFFFF1FFF;
                            // Each field is printed with X2, so its byte appears as two hex
                            // digits: a stored 0x13 prints as 13 and 0x05 as 05. The three time
                            // fields come from bits 16-23, 8-15 and 0-7.
                            Console.WriteLine("Текущее время: {0:X2}:{1:X2}:{2:X2}", (Time & 0xff0000) >> 16, (Time & 0xff00) >> 8, Time & 0xff);
                            Console.WriteLine("Текущая дата: {0:X2}.{1:X2}.{2:X2}", Date & 0xff, (Date & 0xff00) >> 8, (Date & 0xff0000) >> 16);
                            // Bytes 10 to 17 hold the last power-on record in the same time and
                            // date layout.
                            Time = Cmd[10] | ((uint) Cmd[11] << 8) | ((uint) Cmd[12] << 16) | ((uint) Cmd[13] << 24);
                            Date = (Cmd[14] | ((uint) Cmd[15] << 8) | ((uint) Cmd[16] << 16) | ((uint) Cmd[17] << 24)) & 0xFFFF1FFF;
                            // A masked date of zero means there is no power-on record, and the
                            // power-off record at bytes 18 to 25 is then skipped as well.
                            if (Date != 0)
                            {
                                Console.WriteLine("Время и дата последнего включения:");
                                Console.Write("{0:X2}:{1:X2}:{2:X2}", (Time & 0xff0000) >> 16, (Time & 0xff00) >> 8, Time & 0xff);
                                Console.WriteLine("   {0:X2}.{1:X2}.{2:X2}", Date & 0xff, (Date & 0xff00) >> 8, (Date & 0xff0000) >> 16);
                                Time = Cmd[18] | ((uint) Cmd[19] << 8) | ((uint) Cmd[20] << 16) | ((uint) Cmd[21] << 24);
                                Date = (Cmd[22] | ((uint) Cmd[23] << 8) | ((uint) Cmd[24] << 16) | ((uint) Cmd[25] << 24)) & 0xFFFF1FFF;
                                Console.WriteLine("Время и дата последнего отключения:");
                                Console.Write("{0:X2}:{1:X2}:{2:X2}", (Time & 0xff0000) >> 16, (Time & 0xff00) >> 8, Time & 0xff);
                                Console.WriteLine("   {0:X2}.{1:X2}.{2:X2}", Date & 0xff, (Date & 0xff00) >> 8, (Date & 0xff0000) >> 16);
                            }
                        }
                        Messages.SetWorkColor();
                        // Reached only after a configuration-mode reply; the firmware branch never
                        // enters the command loop.
                        MP8036multiConfiguration();
                    }
                }
                // Runs after either branch and also when the mode reply matches neither value.
                MP8036multiClose();
            }
        }

        /// <summary>
        /// Undoes the setup in Main. Interface 0 is released only when the device is still open and
        /// implements IUsbDevice; the device is then closed and UsbDevice.Exit shuts down the
        /// library. Setting the field to null makes a second call do nothing.
        /// </summary>
        private static void MP8036multiClose()
        {
            if (MP8036multiDev != null)
            {
                if (MP8036multiDev.IsOpen)
                {
                    IUsbDevice WholeUsbDevice = MP8036multiDev as IUsbDevice;
                    if (WholeUsbDevice != null)
                    {
                        WholeUsbDevice.ReleaseInterface(0);
                    }
                    MP8036multiDev.Close();
                }
                MP8036multiDev = null;
                UsbDevice.Exit();
            }
        }

        /// <summary>
        /// The command loop. A line containing the file keyword anywhere runs a command file. A
        /// line equal to the sensor or ADC keyword opens that menu, but only with a device. Any
        /// other line except the exit keyword goes to ParseUserInput, so in demo mode the menu
        /// keywords reach ParseUserInput like other text.
        /// </summary>
        private static void MP8036multiConfiguration()
        {
            string UserInput = "";
            // The loop ends on the exit keyword, or at end of input, where Console.ReadLine
            // returns null.
            while (UserInput != KeyWords.GetSysCMD(KeyWords.SysExitIndex, Language))
            {
                UserInput = Console.ReadLine() ?? KeyWords.GetSysCMD(KeyWords.SysExitIndex, Language);
                if (UserInput.IndexOf(KeyWords.GetSysCMD(KeyWords.SysConfFromFileIndex, Language)) != -1)
                {
                    // Everything after the file-command keyword, less the spaces around it, is taken
                    // as the path. The keyword is searched anywhere in the line, and the cut
                    // starts where it is found.
                    string FilePath = UserInput.Substring(UserInput.IndexOf(KeyWords.GetSysCMD(KeyWords.SysConfFromFileIndex, Language)) + KeyWords.GetSysCMD(KeyWords.SysConfFromFileIndex, Language).Length).Trim();
                    MP8036multiConfigFromFile(FilePath);
                }
                else
                {
                    // Matching is exact and case-sensitive, so a keyword with extra spaces is
                    // parsed as a normal command.
                    if ((UserInput == KeyWords.GetSysCMD(KeyWords.SysDTIndex, Language)) && !DemoMode)
                    {
                        MP8036multiDTMenu();
                    }
                    else
                    {
                        if ((UserInput == KeyWords.GetSysCMD(KeyWords.SysADCIndex, Language)) && !DemoMode)
                        {
                            MP8036multiADCMenu();
                        }
                        else
                        {
                            if (UserInput != KeyWords.GetSysCMD(KeyWords.SysExitIndex, Language))
                            {
                                ParseUserInput(UserInput);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds each command in a fresh buffer, so no bytes from an earlier command remain.
        /// ParseCmd is called first and the demo check second, so in demo mode lines are still
        /// parsed but never sent. The reply that MP8036multiSendCmd returns is not used here.
        /// </summary>
        private static void ParseUserInput(string UserInput)
        {
            byte[] Cmd = new byte[ConstValues.USBMesLen];
            if (CmdLine.ParseCmd(UserInput, Cmd) && !DemoMode)
            {
                MP8036multiSendCmd(Cmd);
            }
        }

        /// <summary>
        /// Takes .bin file paths until ВЫХОД and uploads each one. A frame with byte 0 set to 1 is
        /// sent first and one reply is read. The file is then sent in blocks of up to 60 bytes,
        /// each framed with 0xff, its length and a little-endian 16-bit block number, and each
        /// acknowledged before the next. Ten failed reads on one block, or four failed resends,
        /// stop the file and report the device error.
        /// </summary>
        private static void MP8036multiFirmwareUpdate()
        {
            Messages.Info(KeyWords.GetInfoMessage(KeyWords.SetFileInfoIndex, Language));
            string UserInput = "";
            byte CorrectUpdate = 1;
            // The exit word is written literally here and in both menus, while the command loop
            // gets its exit word from KeyWords.
            while (UserInput != "ВЫХОД")
            {
                UserInput = Console.ReadLine() ?? "ВЫХОД";
                if (UserInput != "ВЫХОД")
                {
                    // Only the text after the last dot is compared, so "fw.v2.bin" is accepted.
                    if ((UserInput.IndexOf(".") != -1) && (UserInput.Substring(UserInput.LastIndexOf(".") + 1) == "bin"))
                    {
                        try
                        {
                            // Any exception inside, whether from opening the file or from a USB
                            // call, is caught below and reported as a missing file.
                            using (BinaryReader FileReader = new BinaryReader(File.Open(UserInput, FileMode.Open)))
                            {
                                int LenWriteOut = 0;
                                int LenReadOut = 0;
                                byte[] Payload;
                                // 64 bytes: a 4-byte header of marker, length and block number,
                                // followed by up to 60 data bytes.
                                byte[] Cmd = new byte[0x40];
                                Cmd[0] = 1;
                                MP8036multiUSBWriterError = MP8036multiWriter.Write(Cmd, USBWriteTimeOut, out LenWriteOut);
                                // The reply is read into Cmd but not checked before the blocks
                                // start.
                                MP8036multiUSBReaderError = MP8036multiReader.Read(Cmd, 0x1388, out LenReadOut);
                                Cmd[0] = 0xff;
                                FileReader.BaseStream.Position = 0L;
                                ushort BlockNum = 0;
                                Messages.Info(KeyWords.GetInfoMessage(KeyWords.UpdateProcInfoIndex, Language));
                                Messages.SetInfoColor();
                                while (FileReader.BaseStream.Position != FileReader.BaseStream.Length)
                                {
                                    // ReadBytes returns fewer than 60 bytes only at the end of the
                                    // file: 130 bytes give pieces of 60, 60 and 10.
                                    Payload = FileReader.ReadBytes(60);
                                    Cmd[0] = 0xff;
                                    Cmd[1] = (byte) Payload.Length;
                                    Cmd[2] = (byte) BlockNum;
                                    Cmd[3] = (byte) (BlockNum >> 8);
                                    for (byte i = 0; i < Payload.Length; i++)
                                    {
                                        Cmd[i + 4] = Payload[i];
                                    }
                                    // Only a short last piece is padded, adding 0xff bytes until
                                    // the length is a multiple of 4. A 10-byte piece gets 0xff at
                                    // Cmd[14] and Cmd[15], and Cmd[1] becomes 12.
                                    if (Cmd[1] < 60)
                                    {
                                        while ((Cmd[1] % 4) != 0)
                                        {
                                            Cmd[Cmd[1] + 4] = 0xff;
                                            Cmd[1]++;
                                        }
                                    }
                                    // The block number wraps after 65536 blocks, about 3.9 MB.
                                    BlockNum++;
                                    byte USBErrorCnt = 0;
                                    // The reply is read into Cmd, so a refused block is resent
                                    // from this copy.
                                    byte[] Block = (byte[]) Cmd.Clone();
                                    MP8036multiUSBReaderError = ErrorCode.NotSupported;
                                    // A write that returns NotSupported is tried once more. Other
                                    // write results are not checked, and the reply wait below
                                    // decides whether the block got through.
                                    MP8036multiUSBWriterError = MP8036multiWriter.Write(Cmd, USBWriteTimeOut, out LenWriteOut);
                                    if (MP8036multiUSBWriterError == ErrorCode.NotSupported)
                                    {
                                        MP8036multiUSBWriterError = MP8036multiWriter.Write(Cmd, USBWriteTimeOut, out LenWriteOut);
                                    }
                                    MP8036multiUSBReaderError = ErrorCode.NotSupported;
                                    // Byte 0 still holds 0xff from the frame, so at least one read
                                    // happens. The wait ends when byte 0 of a reply is 0xae or
                                    // 0xeb. Only reads that return an error count toward
                                    // USBErrorMax, so good reads with other first bytes keep it
                                    // waiting.
                                    while ((USBErrorCnt < USBErrorMax) && ((Cmd[0] != 0xae) && (Cmd[0] != 0xeb)))
                                    {
                                        MP8036multiUSBReaderError = MP8036multiReader.Read(Cmd, 0x1388, out LenReadOut);
                                        if (MP8036multiUSBReaderError == ErrorCode.NotSupported)
                                        {
                                            // A NotSupported read also flushes the reader before
                                            // the next attempt.
                                            MP8036multiReader.ReadFlush();
                                        }
                                        if (MP8036multiUSBReaderError != ErrorCode.None)
                                        {
                                            USBErrorCnt++;
                                        }
                                    }
                                    // The break leaves the block loop with the file only partly
                                    // sent, and the error message is printed below.
                                    if (USBErrorCnt == USBErrorMax)
                                    {
                                        CorrectUpdate = 0;
                                        break;
                                    }
                                    if (Cmd[0] == 0xeb)
                                    {
                                        // The rejected block is resent from its copy, up to four
                                        // times, counted afresh after the wait above.
                                        USBErrorCnt = 0;
                                        while ((Cmd[0] != 0xae) && (USBErrorCnt < 4))
                                        {
                                            MP8036multiUSBReaderError = ErrorCode.NotSupported;
                                            MP8036multiUSBWriterError = MP8036multiWriter.Write(Block, USBWriteTimeOut, out LenWriteOut);
                                            if (MP8036multiUSBWriterError == ErrorCode.NotSupported)
                                            {
                                                MP8036multiUSBWriterError = MP8036multiWriter.Write(Block, USBWriteTimeOut, out LenWriteOut);
                                            }
                                            MP8036multiUSBReaderError = MP8036multiReader.Read(Cmd, 0x1388, out LenReadOut);
                                            // A read error or another 0xeb reply each count as one
                                            // failed resend; a 0xae reply ends the loop.
                                            if ((MP8036multiUSBReaderError != ErrorCode.None) || (Cmd[0] == 0xeb))
                                            {
                                                USBErrorCnt++;
                                            }
                                        }
                                        if ((USBErrorCnt == 4) && (Cmd[0] != 0xae))
                                        {
                                            CorrectUpdate = 0;
                                            break;
                                        }
                                    }
                                    // Progress is the share of file bytes consumed, printed with
                                    // P0: after 120 of 480 bytes it shows 25 %. The carriage
                                    // return keeps each update on the same line.
                                    Console.Write("Обновление ПО: {0:P0}", (double) FileReader.BaseStream.Position / FileReader.BaseStream.Length);
                                    Console.Write("\r");
                                }
                                Messages.SetWorkColor();
                                if (CorrectUpdate == 1)
                                {
                                    Messages.Info(KeyWords.GetInfoMessage(KeyWords.SuccessUpdateInfoIndex, Language));
                                }
                                else
                                {
                                    Messages.Error(Language, KeyWords.GetErrorMessage(KeyWords.NoDeviceErrorIndex, Language));
                                }
                            }
                        }
                        catch
                        {
                            Messages.Error(Language, KeyWords.GetErrorMessage(KeyWords.NoFileErrorIndex, Language));
                        }
                    }
                    else
                    {
                        Messages.Error(Language, KeyWords.GetErrorMessage(KeyWords.WrongBinFileErrorIndex, Language));
                    }
                }
            }
        }

        /// <summary>
        /// Runs a text file of commands through ParseUserInput one line at a time. Empty lines and
        /// lines starting with // are skipped but still counted, so the printed number is the
        /// line's position in the file.
        /// </summary>
        private static void MP8036multiConfigFromFile(string FilePath)
        {
            // Same extension rule as firmware files: the text after the last dot must be exactly
            // "txt".
            if ((FilePath.IndexOf(".") != -1) && (FilePath.Substring(FilePath.LastIndexOf(".") + 1) == "txt"))
            {
                try
                {
                    // Code page 1251 is Windows Cyrillic, which matches the Russian keywords.
                    using (StreamReader sr = new StreamReader(FilePath, Encoding.GetEncoding(1251)))
                    {
                        string CommentStr = "//";
                        int LineNum = 1;
                        for (string FileLine = sr.ReadLine(); FileLine != null; FileLine = sr.ReadLine())
                        {
                            // IndexOf must be exactly 0, so only // in the first column marks a
                            // comment; an indented // line is passed to the parser.
                            if ((FileLine.Length != 0) && (FileLine.IndexOf(CommentStr) != 0))
                            {
                                Console.WriteLine("Строка {0}", LineNum);
                                ParseUserInput(FileLine);
                            }
                            LineNum++;
                        }
                    }
                }
                catch
                {
                    // Any exception that escapes, whether from opening, decoding or a command,
                    // stops the file at that line and is reported as a missing file.
                    Messages.Error(Language, KeyWords.GetErrorMessage(KeyWords.NoFileErrorIndex, Language));
                }
            }
            else
            {
                Messages.Error(Language, KeyWords.GetErrorMessage(KeyWords.WrongTxtFileErrorIndex, Language));
            }
        }

        /// <summary>
        /// Shows the state of the temperature sensor positions, then takes two-digit commands, menu
        /// item then sensor position, until ВЫХОД. Items 1 to 3 are only sent. Item 4 prints a
        /// temperature and item 5 prints the first eight reply bytes.
        /// </summary>
        private static void MP8036multiDTMenu()
        {
            string EscStr = "ВЫХОД";
            string UserInput = "";
            byte[] Cmd = new byte[ConstValues.USBMesLen];
            // Command 8 with sub-command 0 asks for the sensor table. If the send fails it returns
            // null, and the menu is left.
            Cmd[0] = ConstValues.DTMenu;
            Cmd[1] = ConstValues.DTInfo;
            Cmd = MP8036multiSendCmd(Cmd);
            if (Cmd == null)
            {
                return;
            }
            // Reply byte 0 fills the detected-sensors message; bytes 1 to 14 then hold seven
            // pairs, one per position.
            Messages.Info(KeyWords.GetInfoMessage(KeyWords.DTDetectedInfoIndex, Language), Cmd[0]);
            Messages.Info(KeyWords.GetInfoMessage(KeyWords.DTNumStateInfoIndex, Language));
            Messages.SetInfoColor();
            // i takes the values 1, 3, ..., 13, so (i + 1) / 2 numbers the positions 1 to 7. A
            // first byte of 40 marks a used position, and the second byte selects the state text.
            for (byte i = 1; i < 15; i += 2)
            {
                Console.Write("     ");
                Console.Write((i + 1) / 2);
                Console.Write("              ");
                if (Cmd[i] == 40)
                {
                    switch (Cmd[i + 1])
                    {
                        case 0:
                            Console.WriteLine("Датчик работает нормально");
                            break;

                        case 1:
                            Console.WriteLine("Датчик работает с перебоями");
                            break;

                        default:
                            Console.WriteLine("Датчик не работает");
                            break;
                    }
                }
                else
                {
                    Console.WriteLine("Датчик не задействован");
                }
            }
            Console.WriteLine("");
            Console.WriteLine("Выберите пункт меню:");
            Console.WriteLine("1 - добавить датчик");
            Console.WriteLine("2 - удалить датчик");
            Console.WriteLine("3 - заменить датчик");
            Console.WriteLine("4 - измерить температуру");
            Console.WriteLine("5 - показать идентификатор датчика");
            Console.WriteLine("ВЫХОД - выйти из меню датчиков температуры");
            Console.WriteLine("");
            Console.WriteLine("Формат команды: \"пункт меню\" \"номер датчика\"");
            Console.WriteLine("Например, нужно удалить датчик 3: 2 3");
            Console.WriteLine("добавить датчик на позицию 5: 1 5");
            Messages.SetWorkColor();
            while (UserInput != EscStr)
            {
                UserInput = Console.ReadLine() ?? EscStr;
                if (UserInput != EscStr)
                {
                    StringBuilder UserInputStr = new StringBuilder(UserInput);
                    // After CmdLine.RemoveWhiteSpaces the text must be exactly two digits, item
                    // first, so the help example 2 3 is read as item 2, position 3.
                    CmdLine.RemoveWhiteSpaces(UserInputStr);
                    UserInput = UserInputStr.ToString();
                    if ((UserInputStr.Length != 2) || (!char.IsDigit(UserInput[0]) || !char.IsDigit(UserInput[1])))
                    {
                        Messages.Error(Language, KeyWords.GetErrorMessage(KeyWords.WrongCMDErrorIndex, Language));
                    }
                    else
                    {
                        byte[] Args = new byte[2];
                        for (byte i = 0; i < 2; i++)
                        {
                            Args[i] = Convert.ToByte(UserInput.Substring(i, 1));
                        }
                        // Items 1 to 5 and positions 1 to 7 are accepted; anything else is
                        // rejected before a command is built.
                        if ((Args[0] < 1) || (Args[0] > 5) || ((Args[1] < 1) || (Args[1] > 7)))
                        {
                            Messages.Error(Language, KeyWords.GetErrorMessage(KeyWords.WrongCMDErrorIndex, Language));
                        }
                        else
                        {
                            // Cmd now holds the reply from the earlier send, so it is cleared
                            // before the new command is written into it.
                            for (byte i = 0; i < ConstValues.USBMesLen; i++)
                            {
                                Cmd[i] = 0;
                            }
                            Cmd[0] = ConstValues.DTMenu;
                            Cmd[1] = Args[0];
                            // Byte 6 is set to 6 and byte 7 to the zero-based position, so
                            // position 5 is sent as 4.
                            Cmd[6] = 6;
                            Cmd[7] = (byte) (Args[1] - 1);
                            if ((Cmd[1] != 5) && (Cmd[1] != 4))
                            {
                                MP8036multiSendCmd(Cmd);
                            }
                            else
                            {
                                byte[] Buffer = MP8036multiSendCmd(Cmd);
                                if (Buffer == null)
                                {
                                    // A failed send has already printed its error; the menu simply
                                    // waits for the next line.
                                    continue;
                                }
                                if (Cmd[1] == 5)
                                {
                                    for (byte i = 0; i < 8; i++)
                                    {
                                        Console.Write(" {0}", Buffer[i]);
                                    }
                                    Console.WriteLine("");
                                }
                                else
                                {
                                    if (Cmd[1] == 4)
                                    {
                                        // The first two reply bytes are a little-endian reading
                                        // cast to short, so the sign is kept. Bytes 0x91, 0x01
                                        // give 401 steps and 0x5E, 0xFF give -162, each multiplied
                                        // by DS18B20TemStep.
                                        double Temper = (short) (Buffer[0] | (Buffer[1] << 8)) * ConstValues.DS18B20TemStep;
                                        Console.WriteLine("Измеренная температура: {0:F1} C", Temper);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            Messages.SetInfoColor();
            Console.WriteLine("выход из меню датчиков температуры");
            Messages.SetWorkColor();
        }

        /// <summary>
        /// Writes one command, then reads into a new buffer until a read succeeds with byte 0x2f
        /// equal to 0xbc. It then prints the success message and returns that buffer. A read error
        /// other than NotSupported, or any exception, prints the device error and returns null,
        /// which callers test for.
        /// </summary>
        private static byte[] MP8036multiSendCmd(byte[] ParsedCmd)
        {
            byte[] Result = new byte[ConstValues.USBMesLen];
            int lenWriteOut = 0;
            int lenReadOut = 0;
            // Already zero in a new array; the wait loop below needs this byte to differ from 0xbc
            // before the first read.
            Result[0x2f] = 0;
            MP8036multiUSBWriterError = ErrorCode.NotSupported;
            try
            {
                MP8036multiUSBWriterError = MP8036multiWriter.Write(ParsedCmd, USBWriteTimeOut, out lenWriteOut);
                if (MP8036multiUSBWriterError == ErrorCode.NotSupported)
                {
                    MP8036multiUSBWriterError = MP8036multiWriter.Write(ParsedCmd, USBWriteTimeOut, out lenWriteOut);
                }
                MP8036multiUSBReaderError = ErrorCode.NotSupported;
                // The loop ends only on a successful read carrying 0xbc, or on an error that
                // returns. Successful reads without the marker are read again, each waiting up to
                // USBReadTimeOut.
                while ((MP8036multiUSBReaderError == ErrorCode.NotSupported) || (Result[0x2f] != 0xbc))
                {
                    MP8036multiUSBReaderError = MP8036multiReader.Read(Result, USBReadTimeOut, out lenReadOut);
                    if (MP8036multiUSBReaderError == ErrorCode.NotSupported)
                    {
                        MP8036multiReader.ReadFlush();
                    }
                    if ((MP8036multiUSBReaderError != ErrorCode.None) && (MP8036multiUSBReaderError != ErrorCode.NotSupported))
                    {
                        Messages.Error(Language, KeyWords.GetErrorMessage(KeyWords.NoDeviceErrorIndex, Language));
                        return null;
                    }
                }
                if (MP8036multiUSBReaderError == ErrorCode.None)
                {
                    Messages.Success(KeyWords.GetSuccessMessage(KeyWords.SuccessIndex, Language));
                }
                else
                {
                    Messages.Error(Language, KeyWords.GetErrorMessage(KeyWords.NoDeviceErrorIndex, Language));
                    return null;
                }
            }
            catch
            {
                Messages.Error(Language, KeyWords.GetErrorMessage(KeyWords.NoDeviceErrorIndex, Language));
                return null;
            }
            return Result;
        }

        /// <summary>
        /// Takes two-digit commands, menu item then ADC channel, until ВЫХОД. Items 1 and 2 are
        /// sent and report only success; item 3 also prints the value from the reply. Channels 1 to
        /// 4 are sent zero-based in byte 7, with byte 6 set to 4.
        /// </summary>
        private static void MP8036multiADCMenu()
        {
            string EscStr = "ВЫХОД";
            string UserInput = "";
            Messages.SetInfoColor();
            Console.WriteLine("Выберите пункт меню:");
            Console.WriteLine("1 - калибровать нижнее значение диапазона канала (0 В)");
            Console.WriteLine("2 - калибровать верхнее значение диапазона канала (5 В, 12 В или 24 В)");
            Console.WriteLine("3 - преобразовать входной сигнал");
            Console.WriteLine("ВЫХОД - выйти из меню АЦП");
            Console.WriteLine("");
            Console.WriteLine("Формат команды: \"пункт меню\" \"номер канала АЦП\"");
            Console.WriteLine("Например, нужно преобразовать входной сигнал канала 3: 3 3");
            Console.WriteLine("Внимание! Входной сигнал должен быть активен до выбора пункта меню.");
            Messages.SetWorkColor();
            while (UserInput != EscStr)
            {
                UserInput = Console.ReadLine() ?? EscStr;
                if (UserInput != EscStr)
                {
                    StringBuilder UserInputStr = new StringBuilder(UserInput);
                    CmdLine.RemoveWhiteSpaces(UserInputStr);
                    UserInput = UserInputStr.ToString();
                    if ((UserInputStr.Length != 2) || (!char.IsDigit(UserInput[0]) || !char.IsDigit(UserInput[1])))
                    {
                        Messages.Error(Language, KeyWords.GetErrorMessage(KeyWords.WrongCMDErrorIndex, Language));
                    }
                    else
                    {
                        byte[] Args = new byte[2];
                        for (byte i = 0; i < 2; i++)
                        {
                            Args[i] = Convert.ToByte(UserInput.Substring(i, 1));
                        }
                        if ((Args[0] < 1) || (Args[0] > 3) || ((Args[1] < 1) || (Args[1] > 4)))
                        {
                            Messages.Error(Language, KeyWords.GetErrorMessage(KeyWords.WrongCMDErrorIndex, Language));
                        }
                        else
                        {
                            byte[] Cmd = new byte[ConstValues.USBMesLen];
                            for (byte i = 0; i < ConstValues.USBMesLen; i++)
                            {
                                Cmd[i] = 0;
                            }
                            Cmd[0] = ConstValues.ADCMenu;
                            Cmd[1] = Args[0];
                            Cmd[6] = 4;
                            Cmd[7] = (byte) (Args[1] - 1);
                            if (Cmd[1] != 3)
                            {
                                // Items 1 and 2 use no reply data; Cmd is replaced by the reply,
                                // or by null, and is not read again.
                                Cmd = MP8036multiSendCmd(Cmd);
                            }
                            else
                            {
                                uint ReceivedADCValue = 0;
                                byte ADCChar = 0;
                                byte[] CmdRes = MP8036multiSendCmd(Cmd);
                                // A failed send returns null, and nothing is shown.
                                if (CmdRes == null)
                                {
                                    continue;
                                }
                                for (ADCChar = 0; ADCChar < 4; ADCChar++)
                                {
                                    // A little-endian 32-bit value in units of 1/10000: 52345
                                    // prints as 5.2345.
                                    ReceivedADCValue |= ((uint) CmdRes[ADCChar]) << (8 * ADCChar);
                                }
                                double ADCValue = ReceivedADCValue;
                                ADCValue /= 10000.0;
                                Console.WriteLine("Входной сигнал: {0:F4}", ADCValue);
                            }
                        }
                    }
                }
            }
            Messages.SetInfoColor();
            Console.WriteLine("выход из меню АЦП");
            Messages.SetWorkColor();
        }
    }
}
