/*
 * Runs the configurator with no device socket and checks that, after the demo banner, typed and
 * file commands are only parsed: accepted lines print nothing unless they report a PWM frequency
 * or a clock setting, and refused ones print their error.
 */
namespace MP8036multi.Tests
{
    using System.IO;
    using Xunit;
    using static ProgramRunner;

    public class DemoModeTests
    {
        private const string Demo = "Устройство MP8036multi не подключено. Конфигуратор работает в демо-режиме.";

        [Fact]
        public void TypedCommandsAreCheckedAndGoodLinesPrintNothing()
        {
            // Relay 1 is accepted silently, while relay 9 is refused with its error.
            string Output = Run("ШИМ1.РЕЖИМ1.ЧАСТОТА=1(кГц)\nРЕЛЕ9.РЕЖИМ1.СОСТОЯНИЕ=ВКЛЮЧЕНО\nРЕЛЕ1.РЕЖИМ1.СОСТОЯНИЕ=ВКЛЮЧЕНО\nВЫХОД\n");
            Assert.Equal(new[] { Demo, "Установлена частота 1000.0000 Гц", "Отклонение частоты от заданной составляет 0.0000 %", "Ошибка!!! Неверно задан номер параметра \"РЕЛЕ\"" }, Lines(Output));
        }

        [Fact]
        public void SystemCommandsAreAcceptedAndUnknownWordsRefused()
        {
            // Both resets print nothing in demo mode, and ПРИВЕТ is the one refused line.
            string Output = Run("УСТАНОВИТЬ ВРЕМЯ\nУСТАНОВИТЬ ДАТУ\nСБРОС КОНФИГУРАЦИИ\nСБРОС КОНФИГУРАЦИИ РЕЛЕ2\nПРИВЕТ\nВЫХОД\n");
            Assert.Equal(new[] { Demo, "Установлено системное время", "Установлена системная дата", "Ошибка!!! Неверно указана команда" }, Lines(Output));
        }

        [Fact]
        public void ExitEndsTheProgram()
        {
            // ПРИВЕТ would print an error if it were read, so the banner alone shows that input
            // stops at ВЫХОД.
            Assert.Equal(new[] { Demo }, Lines(Run("ВЫХОД\nПРИВЕТ\n")));
        }

        [Fact]
        public void ConfigurationFromFileParsesEachCommandLine()
        {
            string Folder = NewFolder();
            WriteCp1251(Path.Combine(Folder, "cfg.txt"), "// настройка\nШИМ1.РЕЖИМ1.ЧАСТОТА=1(кГц)\n\nРЕЛЕ9.РЕЖИМ1.СОСТОЯНИЕ=ВКЛЮЧЕНО\n");
            // An empty file, refused for its extension.
            File.WriteAllText(Path.Combine(Folder, "cfg.doc"), "");
            // Typed the natural way, with a space before the path.
            string Output = Run("КОНФИГУРИРОВАТЬ ИЗ ФАЙЛА cfg.txt\nКОНФИГУРИРОВАТЬ ИЗ ФАЙЛА cfg.doc\nКОНФИГУРИРОВАТЬ ИЗ ФАЙЛА нет.txt\nВЫХОД\n", Folder);
            Assert.Equal(new[]
            {
                Demo, "Строка 2", "Установлена частота 1000.0000 Гц", "Отклонение частоты от заданной составляет 0.0000 %",
                "Строка 4", "Ошибка!!! Неверно задан номер параметра \"РЕЛЕ\"",
                "Ошибка!!! Файл указан неверно. Укажите текстовый файл формата txt.",
                "Ошибка!!! Не удалось открыть файл. Проверьте путь и имя файла."
            }, Lines(Output));
        }

        [Fact]
        public void FilePathWithOtherDotsIsTakenByItsLastExtension()
        {
            string Folder = NewFolder();
            Directory.CreateDirectory(Path.Combine(Folder, "conf.d"));
            WriteCp1251(Path.Combine(Folder, "conf.d", "cfg.v2.txt"), "РЕЛЕ9.РЕЖИМ1.СОСТОЯНИЕ=ВКЛЮЧЕНО\n");
            // The dots in conf.d and cfg.v2 are not taken for the extension; only the final .txt
            // counts.
            string Output = Run("КОНФИГУРИРОВАТЬ ИЗ ФАЙЛА ./conf.d/cfg.v2.txt\nВЫХОД\n", Folder);
            Assert.Equal(new[] { Demo, "Строка 1", "Ошибка!!! Неверно задан номер параметра \"РЕЛЕ\"" }, Lines(Output));
        }
    }
}
