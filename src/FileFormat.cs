/*
 * Groups a program's settings into one plain holder class per settings section, each with defaults
 * set by its constructor or field initializers. SectionDisplay, SectionCal and SectionEuler clamp
 * every write to one of two allowed values, and the fallback is always the same value the
 * constructor starts with, so a bad input quietly becomes the default. The other classes store
 * whatever they are given. SectionCal and SectionModel also expose read-only Def_ copies of their
 * starting values, so callers can compare against them or restore them. The classes share no
 * state, and each instance keeps its own unit arrays.
 */
using System;

namespace ImuLib
{
    /// <summary>
    /// Holds the display units for gyro, accel and attitude values, each limited to the two strings
    /// in its matching array.
    /// </summary>
    public class SectionDisplay
    {
        /// <summary>
        /// Key names that go with the unit properties; the attitude key is "UnitAttitude" even
        /// though the property is named UnitEuler.
        /// </summary>
        public const string KeyUnitGyro = "UnitGyro";
        public const string KeyUnitAccl = "UnitAccl";
        public const string KeyUnitEuler = "UnitAttitude";
        /// <summary>
        /// These arrays are public, writable instance fields, and the setters read them at call
        /// time, so changing an element changes what the setters accept. Index 0 is both the
        /// default and the fallback.
        /// </summary>
        public string[] GyroUnitType = { "dps", "rad/s" };
        public string[] AcclUnitType = { "mG", "m/s2" };
        public string[] EulerUnitType = { "deg", "rad" };

        public string UnitGyro
        {
            get { return _unitGyro; }
            // The string == comparison is ordinal and case-sensitive, so "rad/s" is kept while
            // "RAD/S", "deg/s", an empty string or null all become "dps".
            set { _unitGyro = (value == GyroUnitType[1]) ? GyroUnitType[1] : GyroUnitType[0]; }
        }
        public string UnitAccl
        {
            get { return _unitAccl; }
            // Same clamp as UnitGyro: only an exact "m/s2" survives, and anything else becomes
            // "mG".
            set { _unitAccl = (value == AcclUnitType[1]) ? AcclUnitType[1] : AcclUnitType[0]; }
        }
        public string UnitEuler
        {
            get { return _unitEuler; }
            set { _unitEuler = (value == EulerUnitType[1]) ? EulerUnitType[1] : EulerUnitType[0]; }
        }

        string _unitGyro;
        string _unitAccl;
        string _unitEuler;

        /// <summary>
        /// Writes the fields directly with element 0 of each array, which is the same value the
        /// setters fall back to.
        /// </summary>
        public SectionDisplay()
        {
            _unitGyro = GyroUnitType[0];
            _unitAccl = AcclUnitType[0];
            _unitEuler = EulerUnitType[0];
        }
    }

    public class SectionCal
    {
        public const string KeyCal = "Cal";

        /// <summary>
        /// Only 1 is kept; 2, -1 or any other value is stored as 0.
        /// </summary>
        public int Cal
        {
            get { return _cal; }
            set { _cal = (value == 1) ? 1 : 0; }
        }

        /// <summary>
        /// Has no setter, so it stays at the 0 the constructor gives it and serves as a fixed
        /// reference for resetting Cal.
        /// </summary>
        public int Def_Cal
        {
            get { return _def_cal; }
        }

        int _cal;
        int _def_cal;

        public SectionCal()
        {
            // The chained assignment sets _cal to 0 first and then copies that value into
            // _def_cal.
            _def_cal = _cal = 0;
        }

    }

    public class SectionEuler
    {
        public const string KeyEnable = "Enable";
        public const string KeyMode = "Mode";
        public const string KeyAngle = "Angle";
        public const string KeyQuaternion = "Quaternion";
        public const string KeyDataFormat = "DataFormat"; 

        public LogEnableDisableType Enable
        {
            get { return _enable; }
            // Any value other than TypeEnable, including an undefined number cast to the enum, is
            // stored as TypeDisable.
            set { _enable = (value == LogEnableDisableType.TypeEnable) ? LogEnableDisableType.TypeEnable : LogEnableDisableType.TypeDisable; }
        }
        public LogEulerOutputModeType Mode
        {
            get { return _mode; }
            // Only ModeEulerAngle is kept as given; every other value becomes
            // ModeAbsoluteInclinometer.
            set { _mode = (value == LogEulerOutputModeType.ModeEulerAngle) ? LogEulerOutputModeType.ModeEulerAngle : LogEulerOutputModeType.ModeAbsoluteInclinometer; }
        }
        public LogEnableDisableType Angle
        {
            get { return _angle; }
            set { _angle = (value == LogEnableDisableType.TypeEnable) ? LogEnableDisableType.TypeEnable : LogEnableDisableType.TypeDisable; }
        }
        public LogEnableDisableType Quaternion
        {
            get { return _quaternion; }
            set { _quaternion = (value == LogEnableDisableType.TypeEnable) ? LogEnableDisableType.TypeEnable : LogEnableDisableType.TypeDisable; }
        }
        public LogDataFormat DataFormat
        {
            get { return _dataFormat; }
            // Anything other than Format32Bit becomes Format16Bit, so the field only ever holds
            // one of these two members.
            set { _dataFormat = (value == LogDataFormat.Format32Bit) ? LogDataFormat.Format32Bit : LogDataFormat.Format16Bit; }
        }

        LogEnableDisableType _enable;
        LogEulerOutputModeType _mode;
        LogEnableDisableType _angle;
        LogEnableDisableType _quaternion;
        LogDataFormat _dataFormat;

        /// <summary>
        /// Sets its values through the properties, so the defaults pass through the same clamps;
        /// each chosen default is also what its setter falls back to.
        /// </summary>
        public SectionEuler()
        {
            Enable = LogEnableDisableType.TypeDisable;
            Mode = LogEulerOutputModeType.ModeAbsoluteInclinometer;
            Angle = LogEnableDisableType.TypeDisable;
            Quaternion = LogEnableDisableType.TypeDisable;
            DataFormat = LogDataFormat.Format16Bit;
        }
    }

    /// <summary>
    /// Unlike the sections above, none of these setters checks or limits its value.
    /// </summary>
    public class SectionMeasureControl
    {
        bool _enable;
        bool _startControl;
        DateTime _startTime;
        bool _terminationControl;
        short _terminationType;
        Int64 _terminationCondition;

        public bool Enable { get => _enable; set => _enable = value; }
        public bool StartControl
        {
            get { return _startControl; }
            set { _startControl = value; }
        }
        public DateTime StartTime 
        {
            get => _startTime;
            set => _startTime = value;
        }

        public bool TerminationControl 
        {
            get => _terminationControl;
            set => _terminationControl = value;
        }
        public short TerminationType
        {
            get => _terminationType;
            set => _terminationType = value;
        }
        public Int64 TerminationCondition
        {
            get => _terminationCondition;
            set => _terminationCondition = value;
        }

        public SectionMeasureControl()
        {
            Enable = false;
            StartControl = false;
            // Reads the local clock when the object is built, so StartTime depends on when the
            // instance was created rather than being a fixed value.
            StartTime = DateTime.Now;
            TerminationControl = false;
            TerminationType = 0;
            // Defaults to 1000 while TerminationControl is false and TerminationType is 0.
            TerminationCondition = 1000;
        }
    }

    /// <summary>
    /// Like SectionMeasureControl, these setters store values unchecked; a value missing from the
    /// INI file arrives as 0, or the enum member 0.
    /// </summary>
    public class SectionLog
    {
        string _filePath;
        LogDelimiterType _delimiter;
        LogUnitType _unit;
        int _saveOn;
        string _comment;
        LogDataFormat _dataFormat;
        LogCountFormat _countFormat;
        LogEnableDisableType _checkSum;
        int _devideSamples;
        int _agree;

        public string FilePath { get => _filePath; set => _filePath = value; }
        public LogDelimiterType Delimiter { get => _delimiter; set => _delimiter = value; }
        public LogUnitType Unit { get => _unit; set => _unit = value; }
        public int SaveOn { get => _saveOn; set => _saveOn = value; }
        public string Comment { get => _comment; set => _comment = value; }
        public LogDataFormat DataFormat { get => _dataFormat; set => _dataFormat = value; }
        public LogCountFormat CountFormat { get => _countFormat; set => _countFormat = value; }
        public LogEnableDisableType CheckSum { get => _checkSum; set => _checkSum = value; }
        public int DevideSamples { get => _devideSamples; set => _devideSamples = value; }
        public int Agree { get => _agree; set => _agree = value; }

        public SectionLog()
        {
            // Save writes the strings as they are, so they start empty rather than null.
            _filePath = string.Empty;
            _comment = string.Empty;
        }
    }

    /// <summary>
    /// Has no constructor, so both values start at 0 until they are set.
    /// </summary>
    public class SectionSerialConfig
    {
        int _connectNumber;
        int _baudrate;

        public int ConnectNumber { get => _connectNumber; set => _connectNumber = value; }
        public int Baudrate { get => _baudrate; set => _baudrate = value; }
    }

    /// <summary>
    /// Also has no constructor, so Connect and Port start at 0.
    /// </summary>
    public class SectionSerial
    {
        int _connect;
        int _port;

        public int Connect { get => _connect; set => _connect = value; }
        public int Port { get => _port; set => _port = value; }
    }

    /// <summary>
    /// Declares no members, so an instance holds no data.
    /// </summary>
    public class SectionIMU
    {
    }

    public class SectionImuConfig
    {
        int _samplingRate;
        /// <summary>
        /// Starts as an empty string rather than null, so callers can compare it before anything
        /// has been assigned.
        /// </summary>
        string _resetCount = string.Empty;

        /// <summary>
        /// Sampling rate code: 1 is 4000 sps, 3 is 2000 sps and 7 is 1000 sps.
        /// </summary>
        public int SamplingRate { get => _samplingRate; set => _samplingRate = value; }
        /// <summary>
        /// The text "ResetCount" marks firmware whose sample counter is reset.
        /// </summary>
        public string ResetCount { get => _resetCount; set => _resetCount = value; }
    }

    /// <summary>
    /// Offsets in raw units, added to each gyro and accel axis by the Parser.
    /// </summary>
    public class SectionOffset
    {
        /// <summary>
        /// Stored as short, so each offset must lie between -32768 and 32767. A new instance starts
        /// with all six offsets at 0.
        /// </summary>
        short _gyroX;
        short _gyroY;
        short _gyroZ;
        short _acclX;
        short _acclY;
        short _acclZ;

        public short GyroX { get => _gyroX; set => _gyroX = value; }
        public short GyroY { get => _gyroY; set => _gyroY = value; }
        public short GyroZ { get => _gyroZ; set => _gyroZ = value; }
        public short AcclX { get => _acclX; set => _acclX = value; }
        public short AcclY { get => _acclY; set => _acclY = value; }
        public short AcclZ { get => _acclZ; set => _acclZ = value; }
    }

    /// <summary>
    /// Three plain integer settings that start at 0 and are stored without any check.
    /// </summary>
    public class SectionSensing
    {
        int _register;
        int _logMode;
        int _special;

        public int Register { get => _register; set => _register = value; }
        public int LogMode { get => _logMode; set => _logMode = value; }
        public int Special { get => _special; set => _special = value; }
    }

    /// <summary>
    /// Per-model settings. The Def_ values have no setter and are fixed by the constructor, as
    /// SectionCal fixes Def_Cal. No model figures are held here, so every model gets the same
    /// neutral defaults and its real figures come from the settings file.
    /// </summary>
    public class SectionModel
    {
        /// <summary>
        /// The live values, which have setters and are the ones callers change.
        /// </summary>
        string _model;
        string _pict;
        double _gyro_SF;
        double _accl_SF;
        double _temp_SF;
        short _temp25;
        short _gyro_Range;
        double _accl_Range;
        short _rate_Max;
        LogEnableDisableType _euler;

        /// <summary>
        /// The reference copies, set once in the constructor and exposed only through getters.
        /// </summary>
        string _def_model;
        string _def_pict;
        double _def_gyro_SF;
        double _def_accl_SF;
        double _def_temp_SF;
        short _def_temp25;
        short _def_gyro_Range;
        double _def_accl_Range;
        short _def_rate_Max;
        LogEnableDisableType _def_euler;

        public string Model { get => _model; set => _model = value; }
        public string Pict { get => _pict; set => _pict = value; }
        public double Gyro_SF { get => _gyro_SF; set => _gyro_SF = value; }
        public double Accl_SF { get => _accl_SF; set => _accl_SF = value; }
        public double Temp_SF { get => _temp_SF; set => _temp_SF = value; }
        public short Temp25 { get => _temp25; set => _temp25 = value; }
        public short Gyro_Range { get => _gyro_Range; set => _gyro_Range = value; }
        public double Accl_Range { get => _accl_Range; set => _accl_Range = value; }
        public short Rate_Max { get => _rate_Max; set => _rate_Max = value; }
        public LogEnableDisableType Euler { get => _euler; set => _euler = value; }

        public string Def_Model { get => _def_model; }
        public string Def_Pict { get => _def_pict; }
        public double Def_Gyro_SF { get => _def_gyro_SF; }
        public double Def_Accl_SF { get => _def_accl_SF; }
        public double Def_Temp_SF { get => _def_temp_SF; }
        public short Def_Temp25 { get => _def_temp25; }
        public short Def_Gyro_Range { get => _def_gyro_Range; }
        public double Def_Accl_Range { get => _def_accl_Range; }
        public short Def_Rate_Max { get => _def_rate_Max; }
        public LogEnableDisableType Def_euler { get => _def_euler; }

        /// <summary>
        /// Each chained assignment runs right to left: the live field gets its value first, and
        /// then the Def_ field is set to the same value. As a result every Def_ property equals its
        /// live property until a setter is called.
        /// </summary>
        public SectionModel()
        {
            _def_model = _model = string.Empty;
            _def_pict = _pict = string.Empty;
            _def_gyro_SF = _gyro_SF = 0;
            _def_accl_SF = _accl_SF = 0;
            _def_temp_SF = _temp_SF = 0;
            _def_temp25 = _temp25 = 0;
            _def_gyro_Range = _gyro_Range = 0;
            _def_accl_Range = _accl_Range = 0;
            _def_rate_Max = _rate_Max = 0;
            // Euler starts disabled, and because the enum is not clamped here, a later write can
            // store any value.
            _def_euler = _euler = LogEnableDisableType.TypeDisable;
        }

        /// <summary>
        /// The number names the INI section (model_37_2 is 372); the defaults do not depend on it.
        /// </summary>
        public SectionModel(int model) : this()
        {
        }
    }
}
