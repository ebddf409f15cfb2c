/*
 * Holds the Russian keyword, unit, value and message tables and the static getters that return
 * them by language code. Each getter switches on the language: ConstValues.RUS selects the RUS
 * table, and any other code gives null. GetCurrentOperatorList instead falls back to a list of
 * four nulls, and GetConditionOperator takes no language at all. The byte constants at the top are
 * positions in these tables, so adding, removing or reordering an entry must also change them and
 * the index constants in ConstValues. Arrays and lists are returned by reference, so a caller that
 * writes into one changes it for every later lookup.
 */
using System.Collections.Generic;

namespace MP8036multi
{
    class KeyWords
    {
        /// <summary>
        /// Positions 0 to 15 in ErrorMessagesRUS, in the same order as its sixteen strings.
        /// </summary>
        public const byte WrongCMDErrorIndex = 0;
        public const byte ValueIsAbscentErrorIndex = 1;
        public const byte WrongValueErrorIndex = 2;
        public const byte WrongUnitsErrorIndex = 3;
        public const byte PWMFreqIsAbscentErrorIndex = 4;
        public const byte WrongConditionErrorIndex = 5;
        public const byte WrongCondOperatorErrorIndex = 6;
        public const byte WrongNumOfBracketsErrorIndex = 7;
        public const byte NoOperAndCondErrorIndex = 8;
        public const byte NoConditionErrorIndex = 9;
        public const byte NoSecondConditionErrorIndex = 10;
        public const byte NoOperatorsErrorIndex = 11;
        public const byte NoFileErrorIndex = 12;
        public const byte WrongTxtFileErrorIndex = 13;
        public const byte WrongBinFileErrorIndex = 14;
        public const byte NoDeviceErrorIndex = 15;

        /// <summary>
        /// Position in SuccessMessagesRUS, which has a single entry.
        /// </summary>
        public const byte SuccessIndex = 0;

        /// <summary>
        /// Positions in WarningMessagesRUS; entry 0 contains a {0} placeholder.
        /// </summary>
        public const byte LongStringWarnIndex   = 0;
        public const byte FracPartWarnIndex     = 1;

        /// <summary>
        /// Positions 0 to 8 in InfoMessagesRUS, in the order of its nine strings.
        /// </summary>
        public const byte DemoModeInfoIndex     = 0;
        public const byte FirmUpdateModeInfoIndex = 1;
        public const byte ConfigModeInfoIndex   = 2;
        public const byte SetFileInfoIndex      = 3;
        public const byte SuccessUpdateInfoIndex = 4;
        public const byte PressAnyKeyInfoIndex  = 5;
        public const byte DTDetectedInfoIndex = 6;
        public const byte DTNumStateInfoIndex = 7;
        public const byte UpdateProcInfoIndex = 8;

        /// <summary>
        /// Positions in ConditionTypesRUS. Entries 0 to 5 have the same order and words as
        /// INsOUTsRUS, and time, weekdays, date and port follow. LASTConTypeIndex is an alias of
        /// the final position, so a loop bounded by it covers all ten types.
        /// </summary>
        public const byte OUTConTypeIndex  = 0;
        public const byte RELConTypeIndex  = 1;
        public const byte PWMConTypeIndex  = 2;
        public const byte ADCConTypeIndex  = 3;
        public const byte INConTypeIndex   = 4;
        public const byte DTConTypeIndex   = 5;
        public const byte TIMEConTypeIndex = 6;
        public const byte DAYSConTypeIndex = 7;
        public const byte DATEConTypeIndex = 8;
        public const byte RECPORTConTypeIndex = 9;
        public const byte LASTConTypeIndex = RECPORTConTypeIndex;

        /// <summary>
        /// Positions 0 to 6 in ConditionOperators; the two-character operators come before the
        /// one-character ones, and the range operator "..." comes last.
        /// </summary>
        public const byte LessEqualConOperIndex = 0;
        public const byte MoreEqualConOperIndex = 1;
        public const byte NotEqualConOperIndex = 2;
        public const byte EqualConOperIndex = 3;
        public const byte LessConOperIndex = 4;
        public const byte MoreConOperIndex = 5;
        public const byte RangeConOperIndex = 6;
        public const byte NotEqualRangeConOperIndex = 8;
        public const byte EqualRangeConOperIndex = 9;

        /// <summary>
        /// Positions 0 to 6 in SystemCommandsRUS, so GetSysCMD(SysADCIndex, RUS) returns its last
        /// entry.
        /// </summary>
        public const byte SysExitIndex            = 0;
        public const byte SysConfFromFileIndex    = 1;
        public const byte SysResetConfigIndex     = 2;
        public const byte SysDTIndex              = 3;
        public const byte SysSetTimeIndex         = 4;
        public const byte SysSetDateIndex         = 5;
        public const byte SysADCIndex             = 6;

        // Ключевые слова
        static private string[] INsOUTsRUS =
        {
            "ВЫХОД", "РЕЛЕ", "ШИМ", "АЦП", "ВХОД", "ДТ", "ПОРТ"
        };

        /// <summary>
        /// Seven rows in INsOUTsRUS line order, two columns each. Column 0 holds the same
        /// line-property word in every row. Column 1 holds the mode word in rows 0 to 2, the state
        /// word in rows 3 and 4, and the no-type word in rows 5 and 6.
        /// </summary>
        static private string[,] TypeOfPropertiesRUS =
        {
            {"СВОЙСТВО_ЛИНИИ", "РЕЖИМ"},
            {"СВОЙСТВО_ЛИНИИ", "РЕЖИМ"},
            {"СВОЙСТВО_ЛИНИИ", "РЕЖИМ"},
            {"СВОЙСТВО_ЛИНИИ", "СОСТОЯНИЕ"},
            {"СВОЙСТВО_ЛИНИИ", "СОСТОЯНИЕ"},
            {"СВОЙСТВО_ЛИНИИ", "ТИП_СВОЙСТВА_ОТСУТСТВУЕТ"},
            {"СВОЙСТВО_ЛИНИИ", "ТИП_СВОЙСТВА_ОТСУТСТВУЕТ"}
        };

        /// <summary>
        /// Seven line rows by five columns, addressed with DefaultModeIndex, FunctionIndex,
        /// ADCMinIndex to ADCMaxPhysIndex or PollPeriodIndex. A row that lacks a column is padded
        /// with the no-property word, because a rectangular array needs every row to be five wide.
        /// </summary>
        static private string[,] LinePropertiesRUS =
        {
            {"РЕЖИМ_ПО_УМОЛЧАНИЮ", "СВОЙСТВО_ОТСУТСТВУЕТ", "СВОЙСТВО_ОТСУТСТВУЕТ", "СВОЙСТВО_ОТСУТСТВУЕТ", "СВОЙСТВО_ОТСУТСТВУЕТ"},
            {"РЕЖИМ_ПО_УМОЛЧАНИЮ", "СВОЙСТВО_ОТСУТСТВУЕТ", "СВОЙСТВО_ОТСУТСТВУЕТ", "СВОЙСТВО_ОТСУТСТВУЕТ", "СВОЙСТВО_ОТСУТСТВУЕТ"},
            {"РЕЖИМ_ПО_УМОЛЧАНИЮ", "СВОЙСТВО_ОТСУТСТВУЕТ", "СВОЙСТВО_ОТСУТСТВУЕТ", "СВОЙСТВО_ОТСУТСТВУЕТ", "СВОЙСТВО_ОТСУТСТВУЕТ"},
            {"ФУНКЦИЯ", "МИНИМУМ", "МАКСИМУМ", "МИНИМУМ_ФИЗ", "МАКСИМУМ_ФИЗ"},
            {"СВОЙСТВО_ОТСУТСТВУЕТ", "СВОЙСТВО_ОТСУТСТВУЕТ", "СВОЙСТВО_ОТСУТСТВУЕТ", "СВОЙСТВО_ОТСУТСТВУЕТ", "СВОЙСТВО_ОТСУТСТВУЕТ"},
            {"ПЕРИОД_ОПРОСА", "СВОЙСТВО_ОТСУТСТВУЕТ", "СВОЙСТВО_ОТСУТСТВУЕТ", "СВОЙСТВО_ОТСУТСТВУЕТ", "СВОЙСТВО_ОТСУТСТВУЕТ"},
            {"СКОРОСТЬ", "СВОЙСТВО_ОТСУТСТВУЕТ", "СВОЙСТВО_ОТСУТСТВУЕТ", "СВОЙСТВО_ОТСУТСТВУЕТ", "СВОЙСТВО_ОТСУТСТВУЕТ"}
        };

        /// <summary>
        /// Seven line rows by nine columns, from column 0 (FunctionIndex or PollPeriodIndex) to
        /// column 8 (LogicIndex). Only rows 0 to 2 have duration, delay, port, condition and logic
        /// words; rows 3 and 4 have only the port, and rows 5 and 6 have nothing. GetFunctionWord,
        /// GetStateWord, GetPortWord and GetConditionWord each read one fixed cell here.
        /// </summary>
        static private string[,] ModePropertiesRUS =
        {
            {"СВОЙСТВО_ОТСУТСТВУЕТ", "СВОЙСТВО_ОТСУТСТВУЕТ", "СВОЙСТВО_ОТСУТСТВУЕТ", "СОСТОЯНИЕ", "ВРЕМЯ_ДЕЙСТВИЯ", "ЗАДЕРЖКА", "ПОРТ", "УСЛОВИЕ", "ЛОГИКА_УСЛОВИЙ"},
            {"СВОЙСТВО_ОТСУТСТВУЕТ", "СВОЙСТВО_ОТСУТСТВУЕТ", "СВОЙСТВО_ОТСУТСТВУЕТ", "СОСТОЯНИЕ", "ВРЕМЯ_ДЕЙСТВИЯ", "ЗАДЕРЖКА", "ПОРТ", "УСЛОВИЕ", "ЛОГИКА_УСЛОВИЙ"},
            {"ФУНКЦИЯ", "ЧАСТОТА", "ДЛИТЕЛЬНОСТЬ_ИМПУЛЬСА", "КОНЕЧНАЯ_ДЛИТЕЛЬНОСТЬ_ИМПУЛЬСА", "ВРЕМЯ_ДЕЙСТВИЯ", "ЗАДЕРЖКА", "ПОРТ", "УСЛОВИЕ", "ЛОГИКА_УСЛОВИЙ"},
            {"СВОЙСТВО_ОТСУТСТВУЕТ", "СВОЙСТВО_ОТСУТСТВУЕТ", "СВОЙСТВО_ОТСУТСТВУЕТ", "СВОЙСТВО_ОТСУТСТВУЕТ", "СВОЙСТВО_ОТСУТСТВУЕТ", "СВОЙСТВО_ОТСУТСТВУЕТ", "ПОРТ", "СВОЙСТВО_ОТСУТСТВУЕТ", "СВОЙСТВО_ОТСУТСТВУЕТ"},
            {"СВОЙСТВО_ОТСУТСТВУЕТ", "СВОЙСТВО_ОТСУТСТВУЕТ", "СВОЙСТВО_ОТСУТСТВУЕТ", "СВОЙСТВО_ОТСУТСТВУЕТ", "СВОЙСТВО_ОТСУТСТВУЕТ", "СВОЙСТВО_ОТСУТСТВУЕТ", "ПОРТ", "СВОЙСТВО_ОТСУТСТВУЕТ", "СВОЙСТВО_ОТСУТСТВУЕТ"},
            {"СВОЙСТВО_ОТСУТСТВУЕТ", "СВОЙСТВО_ОТСУТСТВУЕТ", "СВОЙСТВО_ОТСУТСТВУЕТ", "СВОЙСТВО_ОТСУТСТВУЕТ", "СВОЙСТВО_ОТСУТСТВУЕТ", "СВОЙСТВО_ОТСУТСТВУЕТ", "СВОЙСТВО_ОТСУТСТВУЕТ", "СВОЙСТВО_ОТСУТСТВУЕТ", "СВОЙСТВО_ОТСУТСТВУЕТ"},
            {"СВОЙСТВО_ОТСУТСТВУЕТ", "СВОЙСТВО_ОТСУТСТВУЕТ", "СВОЙСТВО_ОТСУТСТВУЕТ", "СВОЙСТВО_ОТСУТСТВУЕТ", "СВОЙСТВО_ОТСУТСТВУЕТ", "СВОЙСТВО_ОТСУТСТВУЕТ", "СВОЙСТВО_ОТСУТСТВУЕТ", "СВОЙСТВО_ОТСУТСТВУЕТ", "СВОЙСТВО_ОТСУТСТВУЕТ"}
        };

        /// <summary>
        /// Five unit columns per row, padded with "НЕТ". Row order matches the values of
        /// PollPeriodIndex 0, FrequencyIndex 1, StartDutyCycleIndex 2, StopDutyCycleIndex 3,
        /// DurationIndex 4 and DelayIndex 5. Row 1 lists Hz, kHz, MHz and mHz in the same order as
        /// the hertz factors in ConstValues.
        /// </summary>
        static private string[,] MeasureUnitsRUS =
        {
            {"с", "мин", "ч", "НЕТ", "НЕТ"},
            {"Гц", "кГц", "МГц", "мГц", "НЕТ"},
            {"%", "нс", "мкс", "мс", "с"},         // Возможные значения duty cycle 
            {"%", "нс", "мкс", "мс", "с"},         // Возможные значения duty cycle 
            {"с", "мс", "мин", "ч", "НЕТ"},
            {"с", "мс", "мин", "ч", "НЕТ"}
        };

        /// <summary>
        /// Rows follow line order and columns follow PWMFuncPWM 0, PWMFuncGradient 1 and PWMFuncOut
        /// 2. Only the PWM row 2 and the ADC row 3 hold real names, and the ADC row has no name in
        /// column 1.
        /// </summary>
        static private string[,] FunctionCharValuesRUS = { 
            {"ЗНАЧЕНИЕ_ОТСУТСТВУЕТ",   "ЗНАЧЕНИЕ_ОТСУТСТВУЕТ",   "ЗНАЧЕНИЕ_ОТСУТСТВУЕТ"},
            {"ЗНАЧЕНИЕ_ОТСУТСТВУЕТ",   "ЗНАЧЕНИЕ_ОТСУТСТВУЕТ",   "ЗНАЧЕНИЕ_ОТСУТСТВУЕТ"},
            {"ШИМ",                    "ГРАДИЕНТ",               "ДИСКРЕТНЫЙ_ВЫХОД"},
            {"АЦП",                    "ЗНАЧЕНИЕ_ОТСУТСТВУЕТ",   "ДИСКРЕТНЫЙ_ВХОД"},
            {"ЗНАЧЕНИЕ_ОТСУТСТВУЕТ",   "ЗНАЧЕНИЕ_ОТСУТСТВУЕТ",   "ЗНАЧЕНИЕ_ОТСУТСТВУЕТ"},
            {"ЗНАЧЕНИЕ_ОТСУТСТВУЕТ",   "ЗНАЧЕНИЕ_ОТСУТСТВУЕТ",   "ЗНАЧЕНИЕ_ОТСУТСТВУЕТ"},
            {"ЗНАЧЕНИЕ_ОТСУТСТВУЕТ",   "ЗНАЧЕНИЕ_ОТСУТСТВУЕТ",   "ЗНАЧЕНИЕ_ОТСУТСТВУЕТ"}
        };

        /// <summary>
        /// Four rows of two value words. In rows 0 and 1, column 0 is off and column 1 is on; rows
        /// 2 and 3 are reversed. The same numeric value therefore reads differently depending on
        /// which row is chosen.
        /// </summary>
        static private string[,] RelayCharValuesRUS =
        {
            {"ОТКЛЮЧЕНО", "ВКЛЮЧЕНО"},
            {"ОТКЛЮЧЕНО", "ВКЛЮЧЕНО"},
            {"ВКЛЮЧЕНО",  "ОТКЛЮЧЕНО"},
            {"ВКЛЮЧЕНО", "ОТКЛЮЧЕНО"}
        };

        static private string[] ErrorMessagesRUS =
        {
            "Неверно указана команда",
            "Отсутствует значение",
            "Неверно указано значение",
            "Неверно указаны единицы измерения",
            "Не задана частота ШИМ",
            "Неверно задано условие",
            "Неверно указан оператор условия",
            "Количество открывающих скобок не равно количеству закрывающих скобок",
            "Не заданы условия и операторы условий",
            "Не заданы условия",
            "Не задано второе условие",
            "Не заданы операторы условий",
            "Не удалось открыть файл. Проверьте путь и имя файла.",
            "Файл указан неверно. Укажите текстовый файл формата txt.",
            "Файл указан неверно. Укажите файл ПО формата bin.",
            "Устройство не подключено. Подключите устройство и повторите команду."
        };

        static private string[] SuccessMessagesRUS =
        {
            "Выполнено!"
        };

        /// <summary>
        /// The {0} placeholders here and in InfoMessagesRUS entry 6 must be filled, for example
        /// with string.Format, before display; otherwise the braces are printed as they stand.
        /// </summary>
        static private string[] WarningMessagesRUS =
        {
            "Длина сообщения больше {0} символов.",
            "Дробная часть значения не будет учтена."
        };

        static private string[] InfoMessagesRUS =
        {
            "Устройство MP8036multi не подключено. Конфигуратор работает в демо-режиме.",
            "Обнаружено устройство MP8036multi в режиме обновления ПО.",
            "Обнаружено устройство MP8036multi в режиме конфигурации.",
            "Для обновления ПО укажите файл.",
            "ПО MP8036multi успешно обновлено.",
            "Нажмите любую клавишу.",
            "Задействованы {0} датчиков температуры.",
            "НОМЕР ДАТЧИКА       СОСТОЯНИЕ",
            "Выполняется обновление ПО. Это может занять несколько минут."
        };

        static private string[] ConditionTypesRUS =
        {
            "ВЫХОД", "РЕЛЕ", "ШИМ", "АЦП", "ВХОД", "ДТ", 
            "ВРЕМЯ", "ДНИ_НЕДЕЛИ", "ДАТА", "ПОРТ"
        };

        /// <summary>
        /// One array serves all languages, which is why GetConditionOperator takes no language
        /// code.
        /// </summary>
        static private string[] ConditionOperators = {"<=", ">=", "!=", "=", "<", ">", "...",};
        /// <summary>
        /// The order is open bracket, close bracket, or, and. OperatorsNULL has the same count of
        /// four with every item null, so code that indexes by position sees the same length for an
        /// unsupported language.
        /// </summary>
        static private List<string> OperatorsRUS = new List<string>(new string[] { "(", ")", "ИЛИ", "И" });
        static private List<string> OperatorsNULL = new List<string>(new string[4]);
        static private string ConditionSymbolRUS = "У";

        /// <summary>
        /// The first entry has the same text as the first entries of INsOUTsRUS and
        /// ConditionTypesRUS, so a word alone does not show which table it came from.
        /// </summary>
        static private string[] SystemCommandsRUS = 
        {
            "ВЫХОД",
            "КОНФИГУРИРОВАТЬ ИЗ ФАЙЛА",
            "СБРОСКОНФИГУРАЦИИ",
            "ДАТЧИКИ ТЕМПЕРАТУРЫ",
            "УСТАНОВИТЬВРЕМЯ",
            "УСТАНОВИТЬДАТУ",
            "АЦП"
        };

        // Методы для доступа к ключевым словам
        public static string GetErrorMessage(int MesNum, int CurLanguage)
        {
            // An unknown language returns null before the array is touched. MesNum below 0, or at
            // or above the array length, also gives null: 15 returns the last message and 16
            // returns null.
            string[] CurLangMes = null;

            switch(CurLanguage)
            {
                case ConstValues.RUS:
                    CurLangMes = ErrorMessagesRUS;
                    break;
                default:
                    return null;
            }

            if (MesNum < CurLangMes.Length && MesNum >= 0)
                return CurLangMes[MesNum];
            else
                return null;
        }

        public static string GetSuccessMessage(int MesNum, int CurLanguage)
        {
            // Same pattern as GetErrorMessage; only position 0 yields text.
            string[] CurLangMes = null;

            switch (CurLanguage)
            {
                case ConstValues.RUS:
                    CurLangMes = SuccessMessagesRUS;
                    break;
                default:
                    return null;
            }

            if (MesNum < CurLangMes.Length && MesNum >= 0)
                return CurLangMes[MesNum];
            else
                return null;
        }

        public static string GetWarningMessage(int MesNum, int CurLanguage)
        {
            // Same pattern as GetErrorMessage; positions 0 and 1 are valid.
            string[] CurLangMes = null;

            switch (CurLanguage)
            {
                case ConstValues.RUS:
                    CurLangMes = WarningMessagesRUS;
                    break;
                default:
                    return null;
            }

            if (MesNum < CurLangMes.Length && MesNum >= 0)
                return CurLangMes[MesNum];
            else
                return null;
        }
        
        public static string[] GetINsOUTs(int CurLanguage)
        {
            // Returns the shared array itself, not a copy, or null for any language other than
            // RUS. Unlike the message getters, the table getters check no position, so callers
            // must keep their own lookups in range.
            string[] CurLangKeyW = null;

            switch (CurLanguage)
            {
                case ConstValues.RUS:
                    CurLangKeyW = INsOUTsRUS;
                    break;
                default:
                    break;
            }

            return CurLangKeyW;
        }

        public static string[,] GetTypeOfProperties(int CurLanguage)
        {
            // Returns the shared 7 by 2 table, or null for any language other than RUS.
            string[,] CurLangKeyW = null;

            switch (CurLanguage)
            {
                case ConstValues.RUS:
                    CurLangKeyW = TypeOfPropertiesRUS;
                    break;
                default:
                    break;
            }

            return CurLangKeyW;
        }

        public static string[,] GetLineProperties(int CurLanguage)
        {
            // Returns the shared 7 by 5 table, or null for any language other than RUS.
            string[,] CurLangKeyW = null;

            switch (CurLanguage)
            {
                case ConstValues.RUS:
                    CurLangKeyW = LinePropertiesRUS;
                    break;
                default:
                    break;
            }

            return CurLangKeyW;
        }

        public static string[,] GetModeProperties(int CurLanguage)
        {
            // Returns the shared 7 by 9 table, or null for any language other than RUS.
            string[,] CurLangKeyW = null;

            switch (CurLanguage)
            {
                case ConstValues.RUS:
                    CurLangKeyW = ModePropertiesRUS;
                    break;
                default:
                    break;
            }

            return CurLangKeyW;
        }

        public static string[] GetSystemCommands(int CurLanguage)
        {
            // Returns the shared command array, or null for any language other than RUS.
            string[] CurLangKeyW = null;

            switch (CurLanguage)
            {
                case ConstValues.RUS:
                    CurLangKeyW = SystemCommandsRUS;
                    break;
                default:
                    break;
            }

            return CurLangKeyW;
        }






        public static string GetFunctionWord(int CurLanguage)
        {
            // Reads row PWMIndex 2 at column FunctionIndex 0, which is "ФУНКЦИЯ";
            // LinePropertiesRUS row 3 column 0 holds the same word.
            string[,] CurLangKeyW = null;

            switch (CurLanguage)
            {
                case ConstValues.RUS:
                    CurLangKeyW = ModePropertiesRUS;
                    break;
                default:
                    return null;
            }

            return CurLangKeyW[ConstValues.PWMIndex, ConstValues.FunctionIndex];
        }

        public static string GetRelayWord(int CurLanguage)
        {
            // INsOUTsRUS at RelayIndex 1 is "РЕЛЕ".
            string[] CurLangKeyW = null;

            switch (CurLanguage)
            {
                case ConstValues.RUS:
                    CurLangKeyW = INsOUTsRUS;
                    break;
                default:
                    return null;
            }

            return CurLangKeyW[ConstValues.RelayIndex];
        }

        public static string GetStateWord(int CurLanguage)
        {
            // Row RelayIndex 1 at column StateIndex 3 is "СОСTОЯНИЕ"; the same word also appears
            // in column 1 of TypeOfPropertiesRUS rows 3 and 4.
            string[,] CurLangKeyW = null;

            switch (CurLanguage)
            {
                case ConstValues.RUS:
                    CurLangKeyW = ModePropertiesRUS;
                    break;
                default:
                    return null;
            }

            return CurLangKeyW[ConstValues.RelayIndex, ConstValues.StateIndex];
        }

        public static string[,] GetRelayCharValues(int CurLanguage)
        {
            // Returns the shared 4 by 2 table, or null for any language other than RUS.
            string[,] CurLangKeyW = null;

            switch (CurLanguage)
            {
                case ConstValues.RUS:
                    CurLangKeyW = RelayCharValuesRUS;
                    break;
                default:
                    break;
            }

            return CurLangKeyW;
        }

        public static string[,] GetFunctionCharValues(int CurLanguage)
        {
            // Returns the shared 7 by 3 table, or null for any language other than RUS.
            string[,] CurLangKeyW = null;

            switch (CurLanguage)
            {
                case ConstValues.RUS:
                    CurLangKeyW = FunctionCharValuesRUS;
                    break;
                default:
                    break;
            }

            return CurLangKeyW;
        }

        public static string GetPortWord(int CurLanguage)
        {
            // Row 1 at column PortIndex 6 is "ПОРТ"; rows 0 to 4 all hold that word in this
            // column, so the choice of row 1 does not change the result.
            string[,] CurLangKeyW = null;

            switch (CurLanguage)
            {
                case ConstValues.RUS:
                    CurLangKeyW = ModePropertiesRUS;
                    break;
                default:
                    return null;
            }

            return CurLangKeyW[ConstValues.RelayIndex, ConstValues.PortIndex];
        }

        public static string GetConditionWord(int CurLanguage)
        {
            // Row 1 at column ConditionIndex 7 is "УСЛОВИЕ"; row 0 and row 2 hold the same word
            // there.
            string[,] CurLangKeyW = null;

            switch (CurLanguage)
            {
                case ConstValues.RUS:
                    CurLangKeyW = ModePropertiesRUS;
                    break;
                default:
                    return null;
            }

            return CurLangKeyW[ConstValues.RelayIndex, ConstValues.ConditionIndex];
        }



        public static string[,] GetMeasureUnits(int CurLanguage)
        {
            // Returns the shared 6 by 5 unit table, or null for any language other than RUS.
            string[,] CurLangKeyW = null;

            switch (CurLanguage)
            {
                case ConstValues.RUS:
                    CurLangKeyW = MeasureUnitsRUS;
                    break;
                default:
                    break;
            }

            return CurLangKeyW;
        }

        public static string[] GetConditionType(int CurLanguage)
        {
            // Returns the shared ten-entry array, or null for any language other than RUS.
            string[] CurLangKeyW = null;

            switch(CurLanguage)
            {
                case ConstValues.RUS:
                    CurLangKeyW = ConditionTypesRUS;
                    break;
                default:
                    break;
            }

            return CurLangKeyW;
        }

        public static string[] GetConditionOperator()
        {
            // Returns the single shared array, so a change to one of its elements is seen by every
            // later caller.
            return ConditionOperators;
        }

        public static List<string> GetCurrentOperatorList(int CurLanguage)
        {
            // An unsupported language gets the list of four nulls instead of null, so Count and
            // indexing still work but every item is null.
            switch (CurLanguage)
            {
                case ConstValues.RUS:
                    return OperatorsRUS;
                default:
                    return OperatorsNULL;
            }
        }

        public static string GetConditionSymbol(int CurLanguage)
        {
            // Only RUS yields the symbol; every other code leaves the switch and reaches the final
            // return of null.
            switch (CurLanguage)
            {
                case ConstValues.RUS:
                    return ConditionSymbolRUS;
                default:
                    break;
            }

            return null;
        }

        public static string GetInfoMessage(int MesNum, int CurLanguage)
        {
            // Same bounds pattern as GetErrorMessage; positions 0 to 8 are valid.
            string[] CurLangMes = null;

            switch (CurLanguage)
            {
                case ConstValues.RUS:
                    CurLangMes = InfoMessagesRUS;
                    break;
                default:
                    return null;
            }

            if (MesNum < CurLangMes.Length && MesNum >= 0)
                return CurLangMes[MesNum];
            else
                return null;
        }

        public static string GetSysCMD(int MesNum, int CurLanguage)
        {
            // Same bounds pattern as GetErrorMessage; positions 0 to 6 are valid, matching
            // SysExitIndex to SysADCIndex.
            string[] CurLangMes = null;

            switch (CurLanguage)
            {
                case ConstValues.RUS:
                    CurLangMes = SystemCommandsRUS;
                    break;
                default:
                    return null;
            }

            if (MesNum < CurLangMes.Length && MesNum >= 0)
                return CurLangMes[MesNum];
            else
                return null;
        }
    }
}
