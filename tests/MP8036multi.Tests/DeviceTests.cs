namespace MP8036multi.Tests
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using Xunit;
    using static DeviceStandIn;
    using static ScriptedDevice;
    using static ProgramRunner;

    /// <summary>
    /// The jobs that talk to the controller, run against the device stand-in.
    /// </summary>
    public class DeviceTests
    {
        private const string ConfigMode = "Обнаружено устройство MP8036multi в режиме конфигурации.";
        private const string Version = "Версия ПО устройства: v1.2";
        private const string ClockNotSet = "Время и дата не установлены";
        private const string Done = "Выполнено!";
        private const string WrongCommand = "Ошибка!!! Неверно указана команда";
        private const string Lost = "Ошибка!!! Устройство не подключено. Подключите устройство и повторите команду.";
        private static readonly string Query = Hex(48, 10, 160);

        [Fact]
        public void StartShowsTheClockSetAndThePowerRecords()
        {
            using (DeviceStandIn Device = new DeviceStandIn())
            {
                // The clock was never set, so no time, date or power records follow.
                Assert.Equal(new[] { ConfigMode, Version, ClockNotSet }, Lines(Device.Run("ВЫХОД\n")));
                Assert.Equal(new[] { ConfigMode, Version, ClockNotSet, "Установлено системное время", Done, "Установлена системная дата", Done },
                    Lines(Device.Run("УСТАНОВИТЬ ВРЕМЯ\nУСТАНОВИТЬ ДАТУ\nВЫХОД\n")));
                string[] Output = Lines(Device.Run("ВЫХОД\n"));
                string[] Packets = Device.Packets();
                // Packets spans all three sessions, and only the second set the clock, so each of
                // these packets occurs once.
                string[] Time = Packets.Single(Packet => Packet.StartsWith("0A 03 00 00")).Split(' ');
                string[] Date = Packets.Single(Packet => Packet.StartsWith("0A 03 00 01")).Split(' ');
                // BCD bytes print in hex as their decimal digits: byte 8 is hours, 7 minutes, 6
                // seconds, so 0x14, 0x05, 0x09 reads 14:05:09.
                string Clock = $"{Time[8]}:{Time[7]}:{Time[6]}";
                // The mask drops the weekday held in the top three bits of the month byte, so 0x65
                // gives month 05.
                string Day = $"{Date[6]}.{Convert.ToByte(Date[7], 16) & 0x1F:X2}.{Date[8]}";
                Assert.Equal(new[]
                {
                    ConfigMode, Version, "Текущее время: " + Clock, "Текущая дата: " + Day,
                    "Время и дата последнего включения:", Clock + "   " + Day,
                    "Время и дата последнего отключения:", Clock + "   " + Day
                }, Output);
            }
        }

        [Fact]
        public void GoodLinesAreSentAndBadLinesAreNot()
        {
            using (DeviceStandIn Device = new DeviceStandIn())
            {
                string Output = Device.Run("РЕЛЕ1.РЕЖИМ1.СОСТОЯНИЕ=ВКЛЮЧЕНО\nРЕЛЕ9.РЕЖИМ1.СОСТОЯНИЕ=ВКЛЮЧЕНО\nСБРОС КОНФИГУРАЦИИ РЕЛЕ2\nВЫХОД\n");
                Assert.Equal(new[] { ConfigMode, Version, ClockNotSet, Done, "Ошибка!!! Неверно задан номер параметра \"РЕЛЕ\"", Done }, Lines(Output));
                Assert.Equal(new[] { Query, Hex(48, 2, 0, 1, 0, 3, 0, 1), Hex(48, 10, 4, 0, 0, 0, 0, 2, 1) }, Device.Packets());
            }
        }

        [Fact]
        public void ConfigurationFromFileSendsEachLine()
        {
            string Folder = NewFolder();
            WriteCp1251(Path.Combine(Folder, "cfg.txt"), "ШИМ1.РЕЖИМ1.ЧАСТОТА=1(кГц)\n// сброс\nСБРОС КОНФИГУРАЦИИ\n");
            using (DeviceStandIn Device = new DeviceStandIn())
            {
                string[] Output = Lines(Device.Run("КОНФИГУРИРОВАТЬ ИЗ ФАЙЛА cfg.txt\nВЫХОД\n", Folder));
                Assert.Equal(new[] { "Строка 1", "Установлена частота 1000.0000 Гц", "Отклонение частоты от заданной составляет 0.0000 %", Done, "Строка 3", Done }, Output.Skip(3));
                // 0x9F, 0x8C is counter 35999 for 1 kHz, and the file's comment line sends
                // nothing.
                Assert.Equal(new[] { Query, Hex(48, 3, 0, 1, 0, 1, 0, 1, 0, 0x9F, 0x8C), Hex(48, 10, 4) }, Device.Packets());
            }
        }

        [Fact]
        public void SensorMenuAddsMeasuresShowsAndRemovesSensors()
        {
            using (DeviceStandIn Device = new DeviceStandIn())
            {
                // Each entry is a command and a sensor number; byte 1 carries the command and byte
                // 7 the number less 1: 1 adds, 2 removes, 4 measures. The entry 9 9 is refused and
                // sends nothing.
                string Output = Device.Run("ДАТЧИКИ ТЕМПЕРАТУРЫ\n1 3\n1 5\n4 3\n5 3\n2 3\n9 9\nВЫХОД\nДАТЧИКИ ТЕМПЕРАТУРЫ\nВЫХОД\nВЫХОД\n");
                string[] Visits = Output.Split("выход из меню датчиков температуры");
                Assert.Equal(3, Visits.Length);
                Assert.Contains("Задействованы 0 датчиков температуры.", Visits[0]);
                Assert.Contains("     5              Датчик не задействован", Visits[0]);
                Assert.Contains("Измеренная температура: 22.0 C", Visits[0]);
                // Command 5 on slot 2 gets 0x00FF0028 | 2 << 8, which is bytes 40, 2, 255, 0 in
                // decimal, then zeros.
                Assert.Contains(" 40 2 255 0 0 0 0 0\n", Visits[0]);
                Assert.Contains(WrongCommand, Visits[0]);
                Assert.Contains("Задействованы 1 датчиков температуры.", Visits[1]);
                Assert.Contains("     3              Датчик не задействован", Visits[1]);
                Assert.Contains("     5              Датчик работает нормально", Visits[1]);
                Assert.Equal(new[] { Query, Hex(48, 8), Hex(48, 8, 1, 0, 0, 0, 0, 6, 2), Hex(48, 8, 1, 0, 0, 0, 0, 6, 4), Hex(48, 8, 4, 0, 0, 0, 0, 6, 2),
                    Hex(48, 8, 5, 0, 0, 0, 0, 6, 2), Hex(48, 8, 2, 0, 0, 0, 0, 6, 2), Hex(48, 8) }, Device.Packets());
            }
        }

        [Fact]
        public void AdcMenuCalibratesAndConverts()
        {
            using (DeviceStandIn Device = new DeviceStandIn())
            {
                string[] Output = Lines(Device.Run("АЦП\n1 2\n2 2\n3 2\n3 9\nВЫХОД\nВЫХОД\n"));
                // Command 3 reads channel 2 (byte 7 = 1), answered as 2 * 12345 ten-thousandths,
                // shown as 2.4690; the entry 3 9 sends nothing.
                Assert.Equal(new[] { Done, Done, Done, "Входной сигнал: 2.4690", WrongCommand, "выход из меню АЦП" }, Output.Skip(Output.Length - 6));
                Assert.Equal(new[] { Query, Hex(48, 9, 1, 0, 0, 0, 0, 4, 1), Hex(48, 9, 2, 0, 0, 0, 0, 4, 1), Hex(48, 9, 3, 0, 0, 0, 0, 4, 1) }, Device.Packets());
            }
        }

        [Fact]
        public void FirmwareUpdateSendsTheWholeFileBlockByBlock()
        {
            string Folder = NewFolder();
            // 250 bytes make four 60-byte blocks and one of 10, and the fixed seed repeats the
            // same bytes each run.
            byte[] Firmware = new byte[250];
            new Random(8036).NextBytes(Firmware);
            File.WriteAllBytes(Path.Combine(Folder, "fw.v2.bin"), Firmware);
            // fw.hex is refused for its extension, нет.bin fails to open, and fw.v2.bin passes
            // because only its last extension is judged.
            File.WriteAllText(Path.Combine(Folder, "fw.hex"), "");
            using (DeviceStandIn Device = new DeviceStandIn(true))
            {
                string[] Output = Lines(Device.Run("fw.hex\nнет.bin\nfw.v2.bin\nВЫХОД\n", Folder));
                Assert.Equal(new[]
                {
                    "Обнаружено устройство MP8036multi в режиме обновления ПО.", "Для обновления ПО укажите файл.",
                    "Ошибка!!! Файл указан неверно. Укажите файл ПО формата bin.",
                    "Ошибка!!! Не удалось открыть файл. Проверьте путь и имя файла.",
                    "Выполняется обновление ПО. Это может занять несколько минут."
                }, Output.Take(5));
                Assert.Contains("Обновление ПО: 100", Output[5]);
                Assert.EndsWith("\rПО MP8036multi успешно обновлено.", Output[5]);
                string[] Packets = Device.Packets();
                Assert.Equal(new[] { Query, Hex(64, 1) }, Packets.Take(2));
                // Blocks of 60 bytes numbered from 0; the last one padded with 0xFF to 4 bytes.
                byte[][] Blocks = Packets.Skip(2).Select(Packet => Convert.FromHexString(Packet.Replace(" ", ""))).ToArray();
                Assert.Equal(Enumerable.Range(0, 5), Blocks.Select(Block => Block[2] | (Block[3] << 8)));
                // Byte 1 counts the data bytes from byte 4: 60 for blocks 0 to 3 and 12 for block
                // 4, its 10 bytes padded with two 0xFF.
                byte[] Received = Blocks.SelectMany(Block => Block.Skip(4).Take(Block[1])).ToArray();
                Assert.Equal(Firmware.Concat(new byte[] { 0xFF, 0xFF }), Received);
            }
        }

        [Fact]
        public void MenusOutliveALostDevice()
        {
            byte[] ConfigReply = Reply(0xA2, 0x12, 0xFF, 0xFF, 0xFF, 0xFF);
            // The link closes at the sensor table request: the menu is left.
            using (ScriptedDevice Device = new ScriptedDevice(Packet => (Packet[0] == 10) ? ConfigReply : null))
            {
                // A null reply to the table request ends the link: Lost is printed, the menu is
                // left, and ВЫХОД ends the program.
                Assert.Equal(new[] { ConfigMode, Version, ClockNotSet, Lost }, Lines(Device.Run("ДАТЧИКИ ТЕМПЕРАТУРЫ\nВЫХОД\n")));
            }
            // The link closes at the first measurement: the menu goes on.
            using (ScriptedDevice Device = new ScriptedDevice(Packet => (Packet[0] == 10) ? ConfigReply : ((Packet[1] == 0) ? Reply() : null)))
            {
                // Reply() answers the table request; measuring sensor 3 loses the link, and
                // measuring sensor 5 prints Lost again while still in the menu.
                string[] Output = Lines(Device.Run("ДАТЧИКИ ТЕМПЕРАТУРЫ\n4 3\n5 3\nВЫХОД\nВЫХОД\n"));
                Assert.Equal(new[] { Lost, Lost, "выход из меню датчиков температуры" }, Output.Skip(Output.Length - 3));
            }
            using (ScriptedDevice Device = new ScriptedDevice(Packet => (Packet[0] == 10) ? ConfigReply : null))
            {
                string[] Output = Lines(Device.Run("АЦП\n3 1\nВЫХОД\nВЫХОД\n"));
                Assert.Equal(new[] { Lost, "выход из меню АЦП" }, Output.Skip(Output.Length - 2));
            }
        }

        [Fact]
        public void FirmwareUpdateResendsARefusedBlock()
        {
            string Folder = NewFolder();
            byte[] Firmware = new byte[120];
            new Random(8036).NextBytes(Firmware);
            File.WriteAllBytes(Path.Combine(Folder, "fw.bin"), Firmware);
            List<byte[]> Blocks = new List<byte[]>();
            // Each block is refused when it first comes, block 1 only after five read timeouts of
            // 5 s, and taken when it comes again unchanged.
            using (ScriptedDevice Device = new ScriptedDevice(Packet =>
            {
                if (Packet[0] != 0xFF)
                {
                    // The mode query gets 0xA1, update mode; the 1 packet before the blocks gets
                    // 0xEB, and the update still goes on.
                    return Reply((Packet[0] == 10) ? (byte)0xA1 : (byte)0xEB);
                }
                Blocks.Add(Packet);
                if (Blocks.Count == 3)
                {
                    // The third arrival is block 1's first, and 27.5 s outlasts five 5 s read
                    // timeouts before the refusal goes back.
                    Thread.Sleep(27500);
                }
                // A block is taken only on an even arrival that repeats the one before it byte for
                // byte, so arrivals 1 and 3 are refused and 2 and 4 taken.
                return Reply(((Blocks.Count % 2) == 0) && Packet.SequenceEqual(Blocks[Blocks.Count - 2]) ? (byte)0xAE : (byte)0xEB);
            }))
            {
                Assert.EndsWith("\rПО MP8036multi успешно обновлено.", Lines(Device.Run("fw.bin\nВЫХОД\n", Folder))[3]);
            }
            Assert.Equal(new[] { 0, 0, 1, 1 }, Blocks.Select(Block => Block[2] | (Block[3] << 8)));
            // 120 bytes fill two 60-byte blocks, so neither block is padded.
            Assert.All(Blocks, Block => Assert.Equal(Firmware.Skip(60 * Block[2]).Take(60), Block.Skip(4).Take(Block[1])));
        }
    }
}
