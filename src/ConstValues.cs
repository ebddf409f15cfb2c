/*
 * Compile-time limits, table positions, unit factors, console colours, language codes and command
 * codes used across the program. Many groups reuse the same small numbers because each group
 * addresses a different dimension of the KeyWords tables. OutPutIndex to PortLineIndex pick a row
 * by line kind, while FunctionIndex, the ADC indices and PollPeriodIndex to LogicIndex pick a
 * column within a row. Every member is const, so a changed value must stay in step with the table
 * layouts in KeyWords.
 */
using System;

namespace MP8036multi
{
    class ConstValues
    {
        // Ограничения по размерностям
        public const byte MesLenMax = 24;                           // максимальная длина сообщения от COM-порта к ПК
        public const byte CondMax = 16;                             // макс. кол-во условий в auto-режиме
        public const byte LogicMax = 32;                            // макс. кол-во символов условия auto или system
        public const byte MaxDataLen = 4;                           // Максимальная длина данных свойства ( в байтах )                       
        public const byte ModesMin = 1;                             // Минимальное количество режимов для линии
        public const byte ModesMax = 8;                             // Максимальное количество режимов для ОВХОДа
        public const byte USBMesLen = 48;                           // Длина USB-сообщения

        public const byte InsOUTsNumMIN = 1;
        public const byte InsOUTsNumMAX = 4;
        public const byte DTsNumMAX = 7;
        public const sbyte NoPropertyNum = -1;

        public const byte InsModeNumMin = 0;
        public const byte InsModeNumMax = 1;
        public const byte PortNumMin = 1;
        public const byte PortNumMax = 2;
        public const byte ConditionNumMin = 1;
        public const byte ConditionNumMax = 16;

        /// <summary>
        /// Row positions in the per-line tables of KeyWords, which list line kinds in INsOUTsRUS
        /// order; position 4 there is the input line, which has no constant here, so DTIndex is 5.
        /// </summary>
        public const byte OutPutIndex = 0;
        public const byte RelayIndex = 1;
        public const byte PWMIndex = 2;
        public const byte ADCIndex = 3;
        public const byte DTIndex = 5;
        public const byte PortLineIndex = 6;

        public const byte FunctionIndex = 0;

        /// <summary>
        /// Column positions in LinePropertiesRUS: 0 is the default mode for rows 0 to 2, and 1 to 4
        /// are the ADC row's minimum, maximum, physical minimum and physical maximum.
        /// </summary>
        public const byte DefaultModeIndex = 0;
        public const byte ADCMinIndex = 1;
        public const byte ADCMaxIndex = 2;
        public const byte ADCMinPhysIndex = 3;
        public const byte ADCMaxPhysIndex = 4;


        /// <summary>
        /// Column positions 0 to 8 in ModePropertiesRUS; equal values such as StateIndex and
        /// StopDutyCycleIndex can coexist because the word at a column depends on the row, e.g.
        /// column 3 is the state word in row 1 and the end duty cycle word in row 2.
        /// </summary>
        public const byte PollPeriodIndex = 0;
        public const byte ModeIndex = 1;
        public const byte StateIndex = 3;
        public const byte FrequencyIndex = 1;
        public const byte StartDutyCycleIndex = 2;
        public const byte StopDutyCycleIndex = 3;
        public const byte DurationIndex = 4;
        public const byte DelayIndex = 5;
        public const byte PortIndex = 6;
        public const byte ConditionIndex = 7;
        public const byte LogicIndex = 8;
        
        // Коэффициенты перевода
        public const uint msTomsCoef = 1;
        /// <summary>
        /// Multiplying by these factors gives milliseconds: 2 h becomes 2 * 3600000 = 7200000 ms,
        /// and dTomsCoef is 24 * hTomsCoef.
        /// </summary>
        public const uint sTomsCoef = 1000;
        public const uint minTomsCoef = 60000;
        public const uint hTomsCoef = 3600000;
        public const uint dTomsCoef = 86400000;

        public const uint minTosCoef = 60;
        public const uint hTosCoef = 3600;

        // Пределы для времени
        public const uint TimeMin = 0;
        /// <summary>
        /// TimeMax equals uint.MaxValue, about 49.7 days in milliseconds, so 50 * dTomsCoef =
        /// 4320000000 no longer fits in a uint.
        /// </summary>
        public const uint TimeMax = 4294967295;
        public const uint DTPollTimeMax = 16200;

        /// <summary>
        /// Multiplying by these factors gives hertz: 2.5 kHz becomes 2500 Hz and 500 mHz becomes
        /// 0.5 Hz.
        /// </summary>
        public const double HzToHzCoef = 1;
        public const double kHzToHzCoef = 1000;
        public const double MHzToHzCoef = 1000000;
        public const double mHzToHzCoef = 0.001;

        public const double OnePercent = 0;

        /// <summary>
        /// Multiplying by these factors gives seconds: 250 ms becomes 0.25 s.
        /// </summary>
        public const double sTosCoef = 1;
        public const double msTosCoef = 0.001;
        public const double mcsTosCoef = 0.000001;
        public const double nsTosCoef = 0.000000001;

        public const double MCUCoreFrequency = 72000000;
        public const double TimPscValueMin = 0;
        public const double TimPscValueMax = 65535;
        public const double TimArrValueMax = 65535;
        /// <summary>
        /// PWMFrequencyMin equals MCUCoreFrequency / ((TimPscValueMax + 1) * (TimArrValueMax + 1))
        /// = 72000000 / 4294967296, and PWMFrequencyMax equals MCUCoreFrequency / 8.
        /// </summary>
        public const double PWMFrequencyMin = 0.0167638063430786133;
        public const double PWMFrequencyMax = 9000000;

        public const double ADCMin = 0;
        /// <summary>
        /// 4095 is 2^12 - 1.
        /// </summary>
        public const double ADCMax = 4095;
        public const double ADCMaxPhys = 24;
        public const byte ADCFracSignsMaxNum = 4;
        public const byte ADCPhysFracSignsMaxNum = 2;

        public const byte PWMDutyCyclePercentMin = 0;
        public const byte PWMDutyCyclePercentMax = 100;
        public const byte PWMFracSignsMaxNum = 2;
        public const byte PWMFuncPWM = 0;
        public const byte PWMFuncGradient = 1;
        public const byte PWMFuncOut = 2;

        /// <summary>
        /// The range is -55 to 125 with a step of 0.0625 = 1/16, so a value of 25.3 falls between
        /// the steps 25.25 and 25.3125.
        /// </summary>
        public const double DTMin = -55;
        public const double DTMax = 125;
        public const byte DTFracSignsMaxNum = 4;
        public const double DS18B20TemStep = 0.0625;

        public const uint BaudrateMin = 9600;
        public const uint BaudrateMax = 1000000;

        public const byte HoursMin = 0;
        public const byte HoursMax = 23;
        public const byte MinutesMin = 0;
        public const byte MinutesMax = 59;
        public const byte MonthDaysMin = 1;
        public const byte MonthDaysMax = 31;
        public const byte MonthsMin = 1;
        public const byte MonthsMax = 12;
        public const byte YearsMin = 0;
        public const byte YearsMax = 99;
        public const byte DaysMin = 1;
        public const byte DaysMax = 7;

        /// <summary>
        /// Only the top bit is set, so the flag can be OR-ed onto values 0 to 127 and removed again
        /// with a 0x7F mask without changing them.
        /// </summary>
        public const byte LogicOperatorFlag = 0b1000_0000;

        public const ConsoleColor WorkColor    = ConsoleColor.Gray;
        public const ConsoleColor ErrorColor   = ConsoleColor.Red;
        public const ConsoleColor WarningColor = ConsoleColor.Yellow;
        public const ConsoleColor SuccessColor = ConsoleColor.Green;
        public const ConsoleColor InfoColor    = ConsoleColor.Cyan;

        /// <summary>
        /// The KeyWords getters check these codes, and only RUS has tables there, so EN gets null
        /// or the list of null operators.
        /// </summary>
        public const byte RUS = 1;
        public const byte EN  = 2;

        public const int MP8036multi_VID = 0x0483;
        public const int MP8036multi_PID = 0xA1AE;

        public const byte SystemCMD = 10;
        public const byte ResetCMD = 4;
        public const byte TimeDateCMD = 3;
        public const byte TimeCMD = 0;
        public const byte DateCMD = 1;

        public const byte SetPropertyCMD = 0;

        public const byte DTMenu = 8;
        public const byte DTInfo = 0;

        public const byte ADCMenu = 9;
    }
}
