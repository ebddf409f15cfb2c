/*
 * Prints colored console messages: each method sets a foreground color from ConstValues, writes
 * one line and then sets the work color back, so plain Console output that follows keeps the
 * normal color. The language-dependent methods first select a string table by the language code.
 * They then either prefix the caller's text with a table entry or use the entry as a format string
 * filled from their arguments. The language-free Success and Info overloads print the caller's
 * text as given.
 */
namespace MP8036multi
{
    using System;

    /// <summary>
    /// All members are static and the only state is the three string tables, so the class needs no
    /// instance and can be called from anywhere.
    /// </summary>
    internal class Messages
    {
        /// <summary>
        /// Entries are used by position. Entry 0 prefixes general errors. Entries 1 and 2 end in an
        /// opening quote that ErrorParam and ErrorParamNum close. Entry 3 is a format string whose
        /// {0} and {1} receive the condition and mode numbers.
        /// </summary>
        private static string[] ErrorsRUS = new string[] { "Ошибка!!! ", "Ошибка!!! Неверно задан параметр \"", "Ошибка!!! Неверно задан номер параметра \"", "Ошибка!!! Условие {0} не задано для режима {1}" };
        private static string[] WarningsRUS = new string[] { "Предупреждение!!! " };
        /// <summary>
        /// Both entries are format strings for one double. {0:F4} prints four decimals, so 50 shows
        /// as 50.0000. {0:P4} multiplies by 100 for a percentage, so 0.0012 shows as 0.1200 with a
        /// percent sign.
        /// </summary>
        private static string[] PWMRUS = new string[] { "Установлена частота {0:F4} Гц", "Отклонение частоты от заданной составляет {0:P4}" };

        public static void Error(int CurLanguage, string ErrorMes)
        {
            // Only RUS has a table; any other value leaves the table null and the indexing below
            // throws NullReferenceException.
            string[] EnhancedErrors;
            switch (CurLanguage)
            {
                case ConstValues.RUS:
                    EnhancedErrors = ErrorsRUS;
                    break;

                default:
                    EnhancedErrors = null;
                    break;
            }
            SetErrorColor();
            Console.WriteLine(EnhancedErrors[0] + ErrorMes);
            SetWorkColor();
        }

        public static void ErrorParam(int CurLanguage, string ErrorParam)
        {
            string[] EnhancedErrors;
            switch (CurLanguage)
            {
                case ConstValues.RUS:
                    EnhancedErrors = ErrorsRUS;
                    break;

                default:
                    EnhancedErrors = null;
                    break;
            }
            SetErrorColor();
            // The appended quote pairs with the one that ends entry 1, so a parameter text of abc
            // is printed inside quotes after the prefix.
            Console.WriteLine(EnhancedErrors[1] + ErrorParam + "\"");
            SetWorkColor();
        }

        public static void ErrorParamNum(int CurLanguage, string ErrorParamNum)
        {
            string[] EnhancedErrors;
            switch (CurLanguage)
            {
                case ConstValues.RUS:
                    EnhancedErrors = ErrorsRUS;
                    break;

                default:
                    EnhancedErrors = null;
                    break;
            }
            SetErrorColor();
            Console.WriteLine(EnhancedErrors[2] + ErrorParamNum + "\"");
            SetWorkColor();
        }

        public static void ErrorNotSetCondition(int CurLanguage, int ConditionNum, int ModeNum)
        {
            string[] EnhancedErrors;
            switch (CurLanguage)
            {
                case ConstValues.RUS:
                    EnhancedErrors = ErrorsRUS;
                    break;

                default:
                    EnhancedErrors = null;
                    break;
            }
            SetErrorColor();
            // No text is prepended here; entry 3 itself is the format string, with ConditionNum as
            // {0} and ModeNum as {1}.
            Console.WriteLine(EnhancedErrors[3], ConditionNum, ModeNum);
            SetWorkColor();
        }

        public static void Warning(int CurLanguage, string WarnMes)
        {
            string[] EnhancedWarnings;
            switch (CurLanguage)
            {
                case ConstValues.RUS:
                    EnhancedWarnings = WarningsRUS;
                    break;

                default:
                    EnhancedWarnings = null;
                    break;
            }
            SetWarningColor();
            Console.WriteLine(EnhancedWarnings[0] + WarnMes);
            SetWorkColor();
        }

        public static void WarningMesLen(int CurLanguage, string WarnMes)
        {
            string[] EnhancedWarnings;
            switch (CurLanguage)
            {
                case ConstValues.RUS:
                    EnhancedWarnings = WarningsRUS;
                    break;

                default:
                    EnhancedWarnings = null;
                    break;
            }
            SetWarningColor();
            // WarnMes is used as a format string with MesLenMax (24) as its only argument, so a
            // "{0}" in it prints 24; any other placeholder index throws FormatException.
            Console.WriteLine(EnhancedWarnings[0] + WarnMes, ConstValues.MesLenMax);
            SetWorkColor();
        }

        public static void PWMFrequencySet(int CurLanguage, double FreqValue)
        {
            string[] EnhancedPWM;
            switch (CurLanguage)
            {
                case ConstValues.RUS:
                    EnhancedPWM = PWMRUS;
                    break;

                default:
                    EnhancedPWM = null;
                    break;
            }
            SetInfoColor();
            // FreqValue fills the {0:F4} placeholder of entry 0; the decimal separator follows the
            // current culture.
            Console.WriteLine(EnhancedPWM[0], FreqValue);
            SetWorkColor();
        }

        public static void PWMFrequencyError(int CurLanguage, double FreqError)
        {
            string[] EnhancedPWM;
            switch (CurLanguage)
            {
                case ConstValues.RUS:
                    EnhancedPWM = PWMRUS;
                    break;

                default:
                    EnhancedPWM = null;
                    break;
            }
            SetInfoColor();
            // FreqError is taken as a fraction, since P4 scales it by 100 before printing.
            Console.WriteLine(EnhancedPWM[1], FreqError);
            SetWorkColor();
        }

        public static void Success(string SuccessMes)
        {
            SetSuccessColor();
            Console.WriteLine(SuccessMes);
            SetWorkColor();
        }

        public static void Info(string InfoMes)
        {
            SetInfoColor();
            Console.WriteLine(InfoMes);
            SetWorkColor();
        }

        public static void Info(string InfoMes, uint Val)
        {
            SetInfoColor();
            // InfoMes is a format string and Val fills its {0}; a placeholder index above 0 throws
            // FormatException.
            Console.WriteLine(InfoMes, Val);
            SetWorkColor();
        }

        public static void Info(uint Val)
        {
            SetInfoColor();
            Console.WriteLine(Val);
            SetWorkColor();
        }

        /// <summary>
        /// Public, unlike the other setters, so that callers can print several lines in one color
        /// and then restore the normal color. Program does this after SetInfoColor.
        /// </summary>
        public static void SetWorkColor()
        {
            Console.ForegroundColor = ConstValues.WorkColor;
        }

        public static void SetInfoColor()
        {
            Console.ForegroundColor = ConstValues.InfoColor;
        }

        private static void SetErrorColor()
        {
            Console.ForegroundColor = ConstValues.ErrorColor;
        }

        private static void SetSuccessColor()
        {
            Console.ForegroundColor = ConstValues.SuccessColor;
        }

        private static void SetWarningColor()
        {
            Console.ForegroundColor = ConstValues.WarningColor;
        }
    }
}
