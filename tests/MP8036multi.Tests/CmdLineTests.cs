namespace MP8036multi.Tests
{
    using System;
    using System.IO;
    using System.Linq;
    using Xunit;

    /// <summary>
    /// The parser rules checked on the packets CmdLine.ParseCmd packs. CmdLine keeps the PWM
    /// settings and the conditions set in static tables, so each test uses lines of its own.
    /// </summary>
    public class CmdLineTests
    {
        private static byte[] Parse(string Line)
        {
            byte[] Cmd = new byte[48];
            Assert.True(CmdLine.ParseCmd(Line, Cmd), Line);
            return Cmd;
        }

        private static byte[] Head(string Line, int Count)
        {
            return Parse(Line).Take(Count).ToArray();
        }

        /// <summary>
        /// Parses a line that must be refused and returns what the parser printed.
        /// </summary>
        private static string Refused(string Line)
        {
            TextWriter Console0 = Console.Out;
            StringWriter Printed = new StringWriter();
            Console.SetOut(Printed);
            try
            {
                Assert.False(CmdLine.ParseCmd(Line, new byte[48]), Line);
            }
            finally
            {
                Console.SetOut(Console0);
            }
            return Printed.ToString();
        }

        [Fact]
        public void LineAndModePropertiesArePackedInDeviceNumbering()
        {
            // Type + 1, line - 1, property kind, mode - 1, property index, then the value.
            Assert.Equal(new byte[] { 2, 1, 1, 2, 3, 0, 0 }, Head("РЕЛЕ2.РЕЖИМ3.СОСТОЯНИЕ=ОТКЛЮЧЕНО", 7));
            // Relays 3 and 4 name their states the other way round.
            Assert.Equal(1, Parse("РЕЛЕ3.РЕЖИМ1.СОСТОЯНИЕ=ОТКЛЮЧЕНО")[6]);
            Assert.Equal(new byte[] { 1, 0, 1, 0, 3, 0, 1 }, Head("ВЫХОД1.РЕЖИМ1.СОСТОЯНИЕ=1", 7));
            Assert.Equal(new byte[] { 4, 1, 0, 0, 0, 0, 2 }, Head("АЦП2.ФУНКЦИЯ=ДИСКРЕТНЫЙ_ВХОД", 7));
            Assert.Equal(new byte[] { 3, 0, 0, 0, 0, 0, 4 }, Head("ШИМ1.РЕЖИМ_ПО_УМОЛЧАНИЮ=5", 7));
            // ADC limits: integer part, then the fraction in ten-thousandths, so .5 and .05 differ.
            Assert.Equal(new byte[] { 4, 0, 0, 1, 0, 0, 100, 0, 0x88, 0x13 }, Head("АЦП1.МИНИМУМ=100.5", 10));
            Assert.Equal(new byte[] { 1, 0, 0xF4, 0x01 }, Parse("АЦП1.МИНИМУМ=1.05").Skip(6).Take(4));
            Assert.Equal(new byte[] { 7, 0, 0, 0, 0, 0, 0x80, 0x25, 0, 0 }, Head("ПОРТ1.СКОРОСТЬ=9600", 10));
            Assert.Contains("Неверно задан номер параметра \"РЕЛЕ\"", Refused("РЕЛЕ5.РЕЖИМ1.СОСТОЯНИЕ=ВКЛЮЧЕНО"));
            Assert.Contains("Неверно задан номер параметра \"РЕЖИМ\"", Refused("РЕЛЕ1.РЕЖИМ9.СОСТОЯНИЕ=ВКЛЮЧЕНО"));
            Assert.Contains("Неверно задан параметр \"ЦВЕТ\"", Refused("РЕЛЕ1.РЕЖИМ1.ЦВЕТ=1"));
            Assert.Contains("Неверно указано значение", Refused("РЕЛЕ1.РЕЖИМ1.СОСТОЯНИЕ=ВКЛ"));
            Assert.Contains("Неверно указано значение", Refused("ВЫХОД1.РЕЖИМ1.СОСТОЯНИЕ=2"));
            Assert.Contains("Неверно указано значение", Refused("АЦП1.МАКСИМУМ=5000"));
            Assert.Contains("Неверно указано значение", Refused("ПОРТ1.СКОРОСТЬ=300"));
            Assert.Contains("Отсутствует значение", Refused("РЕЛЕ1.РЕЖИМ1.СОСТОЯНИЕ="));
            Assert.Contains("Неверно указана команда", Refused("РЕЛЕ1.РЕЖИМ1.СОСТОЯНИЕ"));
            Assert.Contains("Неверно указана команда", Refused("РЕЛЕ1.РЕЖИМ1.УСЛОВИЕ1.ЛИШНЕЕ=1"));
        }

        [Fact]
        public void TimeValuesAreConvertedByTheirUnits()
        {
            // Mode times are in milliseconds: 5 min is 300000, little-endian from byte 6.
            Assert.Equal(new byte[] { 0xE0, 0x93, 0x04, 0x00 }, Parse("ВЫХОД1.РЕЖИМ1.ВРЕМЯ_ДЕЙСТВИЯ=5(мин)").Skip(6).Take(4));
            Assert.Equal(new byte[] { 0xD0, 0x07, 0, 0 }, Parse("РЕЛЕ1.РЕЖИМ2.ЗАДЕРЖКА=2").Skip(6).Take(4));
            Assert.Equal(new byte[] { 1, 0, 0, 0 }, Parse("РЕЛЕ1.РЕЖИМ2.ЗАДЕРЖКА=1.5(мс)").Skip(6).Take(4));
            // The sensor poll period is in seconds, at most 16200.
            Assert.Equal(new byte[] { 6, 0, 0, 0, 0, 0, 120, 0, 0, 0 }, Head("ДТ1.ПЕРИОД_ОПРОСА=2(мин)", 10));
            Assert.Contains("Неверно указано значение", Refused("ДТ1.ПЕРИОД_ОПРОСА=5(ч)"));
            Assert.Contains("Неверно указаны единицы измерения", Refused("РЕЛЕ1.РЕЖИМ2.ЗАДЕРЖКА=5(кГц)"));
            Assert.Contains("Неверно указано значение", Refused("РЕЛЕ1.РЕЖИМ2.ЗАДЕРЖКА=-5"));
            Assert.Contains("Неверно указано значение", Refused("РЕЛЕ1.РЕЖИМ2.ЗАДЕРЖКА=пять"));
        }

        [Fact]
        public void PwmFrequencyIsSplitIntoPrescalerAndCounter()
        {
            // 1 kHz is 72000 ticks: prescaler 1, counter 35999.
            Assert.Equal(new byte[] { 3, 0, 1, 0, 1, 0, 1, 0, 0x9F, 0x8C }, Head("ШИМ1.РЕЖИМ1.ЧАСТОТА=1(кГц)", 10));
            // 10 kHz needs no prescaler: counter 7199.
            Assert.Equal(new byte[] { 0, 0, 0x1F, 0x1C }, Parse("ШИМ1.РЕЖИМ2.ЧАСТОТА=10000").Skip(6).Take(4));
            Assert.Contains("Неверно указано значение", Refused("ШИМ1.РЕЖИМ1.ЧАСТОТА=10(МГц)"));
            Assert.Contains("Неверно указано значение", Refused("ШИМ1.РЕЖИМ1.ЧАСТОТА=0.01"));
        }

        [Fact]
        public void DutyCycleNeedsTheChannelsFrequencyFirst()
        {
            Assert.Contains("Не задана частота ШИМ", Refused("ШИМ2.РЕЖИМ3.ДЛИТЕЛЬНОСТЬ_ИМПУЛЬСА=25"));
            Parse("ШИМ2.РЕЖИМ3.ЧАСТОТА=1(кГц)");
            // 25 % of 36000 ticks is 9000.
            Assert.Equal(new byte[] { 3, 1, 1, 2, 2, 0, 0x28, 0x23 }, Head("ШИМ2.РЕЖИМ3.ДЛИТЕЛЬНОСТЬ_ИМПУЛЬСА=25(%)", 8));
            Assert.Equal(new byte[] { 0xA0, 0x8C }, Parse("ШИМ2.РЕЖИМ3.КОНЕЧНАЯ_ДЛИТЕЛЬНОСТЬ_ИМПУЛЬСА=100").Skip(6).Take(2));
            Assert.Contains("Неверно указаны единицы измерения", Refused("ШИМ2.РЕЖИМ3.ДЛИТЕЛЬНОСТЬ_ИМПУЛЬСА=25(мс)"));
            Assert.Contains("Неверно указано значение", Refused("ШИМ2.РЕЖИМ3.ДЛИТЕЛЬНОСТЬ_ИМПУЛЬСА=101"));
        }

        [Fact]
        public void PwmModeEightKeepsItsFunction()
        {
            Assert.Equal(new byte[] { 3, 2, 1, 7, 1, 0, 0, 0, 0x1F, 0x1C }, Head("ШИМ3.РЕЖИМ8.ЧАСТОТА=10000", 10));
            Parse("ШИМ3.РЕЖИМ8.ФУНКЦИЯ=ДИСКРЕТНЫЙ_ВЫХОД");
            // A discrete output is set like an output line, and still goes out as PWM line 3.
            Assert.Equal(new byte[] { 3, 2, 1, 7, 3, 0, 1 }, Head("ШИМ3.РЕЖИМ8.СОСТОЯНИЕ=1", 7));
        }

        [Fact]
        public void FailedPwmLineDoesNotMarkTheNextLineAsPwm()
        {
            Parse("ШИМ4.РЕЖИМ2.ФУНКЦИЯ=ДИСКРЕТНЫЙ_ВЫХОД");
            Assert.Contains("Неверно указано значение", Refused("ШИМ4.РЕЖИМ2.СОСТОЯНИЕ=5"));
            Assert.Equal(2, Parse("РЕЛЕ1.РЕЖИМ1.СОСТОЯНИЕ=ВКЛЮЧЕНО")[0]);
        }

        [Fact]
        public void ConditionsPackTimeDateWeekdaysAndRanges()
        {
            // Operator "=" is 3; the condition type goes up by 1 and the condition number down.
            Assert.Equal(new byte[] { 1, 0, 1, 0, 7, 0, 7, 0, 3, 12, 30 }, Head("ВЫХОД1.РЕЖИМ1.УСЛОВИЕ1:ВРЕМЯ=12:30", 11));
            // Written with "=" after the condition number, the time's colon stays in the value.
            Assert.Equal(new byte[] { 1, 0, 1, 3, 7, 0, 7, 0, 3, 12, 30 }, Head("ВЫХОД1.РЕЖИМ4.УСЛОВИЕ1=ВРЕМЯ=12:30", 11));
            // A date range: operator 3 becomes 9, and a missing year is 0xAA.
            Assert.Equal(new byte[] { 9, 1, 5, 0xAA, 31, 5, 0xAA }, Parse("ВЫХОД1.РЕЖИМ1.УСЛОВИЕ2:ДАТА=1.5...31.5").Skip(8).Take(7));
            Assert.Equal(new byte[] { 3, 1, 5, 26 }, Parse("ВЫХОД1.РЕЖИМ1.УСЛОВИЕ3:ДАТА=01.05.26").Skip(8).Take(4));
            // Weekdays are bits 1..7, listed or as a range.
            Assert.Equal(new byte[] { 3, 42 }, Parse("ВЫХОД1.РЕЖИМ2.УСЛОВИЕ1:ДНИ_НЕДЕЛИ=1,3,5").Skip(8).Take(2));
            Assert.Equal(new byte[] { 2, 28 }, Parse("ВЫХОД1.РЕЖИМ2.УСЛОВИЕ2:ДНИ_НЕДЕЛИ!=4...2").Skip(8).Take(2));
            // Another line in the condition: its number goes down by 1.
            Assert.Equal(new byte[] { 2, 1, 3, 1 }, Parse("ВЫХОД1.РЕЖИМ2.УСЛОВИЕ3:РЕЛЕ2=ВКЛЮЧЕНО").Skip(6).Take(4));
            // Temperatures in 1/16 °C, two's complement.
            Assert.Equal(new byte[] { 6, 0, 5, 0x60, 0xFF }, Parse("ВЫХОД1.РЕЖИМ2.УСЛОВИЕ4:ДТ1>-10").Skip(6).Take(5));
            Assert.Contains("Неверно указан оператор условия", Refused("ВЫХОД1.РЕЖИМ3.УСЛОВИЕ1:ВХОД1>0"));
            Assert.Contains("Неверно указан оператор условия", Refused("ВЫХОД1.РЕЖИМ3.УСЛОВИЕ1:ДНИ_НЕДЕЛИ<3"));
            Assert.Contains("Неверно указан оператор условия", Refused("ВЫХОД1.РЕЖИМ3.УСЛОВИЕ1:ДТ1>1...5"));
            Assert.Contains("Неверно указано значение", Refused("ВЫХОД1.РЕЖИМ3.УСЛОВИЕ1:ВРЕМЯ=25:00"));
            Assert.Contains("Неверно указано значение", Refused("ВЫХОД1.РЕЖИМ3.УСЛОВИЕ1:ДНИ_НЕДЕЛИ=8"));
            Assert.Contains("Неверно указано значение", Refused("ВЫХОД1.РЕЖИМ3.УСЛОВИЕ1:ДТ1>200"));
            Assert.Contains("Неверно задано условие", Refused("ВЫХОД1.РЕЖИМ3.УСЛОВИЕ1:ВРЕМЯ"));
            Assert.Contains("Неверно задан номер параметра \"УСЛОВИЕ\"", Refused("ВЫХОД1.РЕЖИМ3.УСЛОВИЕ17:ВРЕМЯ=12:30"));
            Assert.Contains("Неверно задан номер параметра \"ПОРТ\"", Refused("ВЫХОД1.РЕЖИМ3.УСЛОВИЕ1:ПОРТ=abc"));
        }

        [Fact]
        public void LogicIsPackedInPostfixWithEachOfItsErrors()
        {
            Parse("РЕЛЕ4.РЕЖИМ8.УСЛОВИЕ1:ВХОД1=1");
            Parse("РЕЛЕ4.РЕЖИМ8.УСЛОВИЕ2:ВХОД2=0");
            Parse("РЕЛЕ4.РЕЖИМ8.УСЛОВИЕ3:ВРЕМЯ=8:00");
            // (У1 ИЛИ У2) И У3 is У1 У2 ИЛИ У3 И: the count, then conditions from 0 and operators
            // as 0x80 plus their place in the list.
            Assert.Equal(new byte[] { 2, 3, 1, 7, 8, 0, 5, 0, 1, 0x82, 2, 0x83 }, Head("РЕЛЕ4.РЕЖИМ8.ЛОГИКА_УСЛОВИЙ=(У1ИЛИУ2)ИУ3", 12));
            Assert.Contains("Количество открывающих скобок не равно количеству закрывающих скобок", Refused("РЕЛЕ4.РЕЖИМ8.ЛОГИКА_УСЛОВИЙ=(У1ИУ2"));
            Assert.Contains("Не заданы условия и операторы условий", Refused("РЕЛЕ4.РЕЖИМ8.ЛОГИКА_УСЛОВИЙ=()"));
            Assert.Contains("Не заданы условия", Refused("РЕЛЕ4.РЕЖИМ8.ЛОГИКА_УСЛОВИЙ=И"));
            Assert.Contains("Не заданы условия", Refused("РЕЛЕ4.РЕЖИМ8.ЛОГИКА_УСЛОВИЙ=У1ИИУ2"));
            Assert.Contains("Не задано второе условие", Refused("РЕЛЕ4.РЕЖИМ8.ЛОГИКА_УСЛОВИЙ=У1И"));
            Assert.Contains("Не заданы операторы условий", Refused("РЕЛЕ4.РЕЖИМ8.ЛОГИКА_УСЛОВИЙ=(У1)(У2)ИУ3"));
            Assert.Contains("Условие 4 не задано для режима 8", Refused("РЕЛЕ4.РЕЖИМ8.ЛОГИКА_УСЛОВИЙ=У1ИУ4"));
            Assert.Contains("Неверно задан номер параметра \"У\"", Refused("РЕЛЕ4.РЕЖИМ8.ЛОГИКА_УСЛОВИЙ=У1ИУ17"));
            Assert.Contains("Неверно задан параметр \"Х\"", Refused("РЕЛЕ4.РЕЖИМ8.ЛОГИКА_УСЛОВИЙ=У1ИХ2"));
        }

        [Fact]
        public void ResetTimeAndDatePackets()
        {
            Assert.Equal(new byte[] { 10, 4, 0, 0, 0, 0, 0, 0 }, Head("СБРОС КОНФИГУРАЦИИ", 8));
            Assert.Equal(new byte[] { 10, 4, 0, 0, 0, 0, 2, 1 }, Head("СБРОС КОНФИГУРАЦИИ РЕЛЕ2", 8));
            Assert.Contains("Неверно задан номер параметра \"РЕЛЕ\"", Refused("СБРОС КОНФИГУРАЦИИ РЕЛЕ9"));
            Assert.Contains("Неверно задан параметр \"ЛАМПА\"", Refused("СБРОС КОНФИГУРАЦИИ ЛАМПА1"));
            Assert.Contains("Неверно указана команда", Refused("УСТАНОВИТЬ ВРЕМЯ 5"));
            Assert.Contains("Неверно указана команда", Refused("ДАТЧИКИ ТЕМПЕРАТУРЫ"));

            // Time as BCD hh:mm:ss, one second ahead of the clock.
            DateTime Before = DateTime.Now;
            byte[] Time = Parse("УСТАНОВИТЬ ВРЕМЯ");
            Assert.Equal(new byte[] { 10, 3, 0, 0 }, Time.Take(4));
            DateTime Sent = Before.Date + new TimeSpan(Bcd(Time[8]), Bcd(Time[7]), Bcd(Time[6]));
            Assert.InRange((Sent - Before).TotalSeconds, -1, 3);

            // Date as BCD dd.mm.yy with the weekday, Monday 1 .. Sunday 7, in bits 13..15.
            byte[] Date = Parse("УСТАНОВИТЬ ДАТУ");
            DateTime Today = DateTime.Now;
            Assert.Equal(new byte[] { 10, 3, 0, 1 }, Date.Take(4));
            Assert.Equal(new[] { Today.Day, Today.Month, Today.Year - 2000, ((int)Today.DayOfWeek + 6) % 7 + 1 },
                new[] { Bcd(Date[6]), Bcd((byte)(Date[7] & 0x1F)), Bcd(Date[8]), Date[7] >> 5 });
        }

        private static int Bcd(byte Value)
        {
            return (Value >> 4) * 10 + (Value & 15);
        }
    }
}
