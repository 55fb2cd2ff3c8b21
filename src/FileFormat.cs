using System;

namespace ImuLib
{
    /// <summary>
    /// Unit strings are normalised on assignment: anything other than the second entry of a unit
    /// array, including null or an unknown spelling, is stored as the first entry.
    /// </summary>
    public class SectionDisplay
    {
        public const string KeyUnitGyro = "UnitGyro";
        public const string KeyUnitAccl = "UnitAccl";
        public const string KeyUnitEuler = "UnitAttitude";
        /// <summary>
        /// Index 1 is the only alternative each setter accepts and index 0 is the fallback, so
        /// reordering these arrays swaps the defaults.
        /// </summary>
        public string[] GyroUnitType = { "dps", "rad/s" };
        public string[] AcclUnitType = { "mG", "m/s2" };
        public string[] EulerUnitType = { "deg", "rad" };

        public string UnitGyro
        {
            get { return _unitGyro; }
            // Comparison is exact and case-sensitive, so "RAD/S" or " rad/s" falls back to "dps".
            set { _unitGyro = (value == GyroUnitType[1]) ? GyroUnitType[1] : GyroUnitType[0]; }
        }
        public string UnitAccl
        {
            get { return _unitAccl; }
            set { _unitAccl = (value == AcclUnitType[1]) ? AcclUnitType[1] : AcclUnitType[0]; }
        }
        public string UnitEuler
        {
            get { return _unitEuler; }
            set { _unitEuler = (value == EulerUnitType[1]) ? EulerUnitType[1] : EulerUnitType[0]; ; }
        }

        string _unitGyro;
        string _unitAccl;
        string _unitEuler;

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

        public int Cal
        {
            get { return _cal; }
            // Only 1 switches calibration on; 2, -1 or any other value is stored as 0.
            set { _cal = (value == 1) ? 1 : 0; }
        }

        /// <summary>
        /// Def_Cal has no setter and is fixed at 0 by the constructor, so it holds the default to
        /// compare against or restore.
        /// </summary>
        public int Def_Cal
        {
            get { return _def_cal; }
        }

        int _cal;
        int _def_cal;

        public SectionCal()
        {
            _def_cal = _cal = 0;
        }

    }

    /// <summary>
    /// Each setter accepts one specific enum value and maps every other value, including an
    /// undefined cast integer, to the opposite member, so every stored value stays one of two.
    /// </summary>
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
            set { _enable = (value == LogEnableDisableType.TypeEnable) ? LogEnableDisableType.TypeEnable : LogEnableDisableType.TypeDisable; }
        }
        public LogEulerOutputModeType Mode
        {
            get { return _mode; }
            // Any mode other than ModeEulerAngle becomes ModeAbsoluteInclinometer.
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
            // Anything but Format32Bit is stored as Format16Bit.
            set { _dataFormat = (value == LogDataFormat.Format32Bit) ? LogDataFormat.Format32Bit : LogDataFormat.Format16Bit; }
        }

        LogEnableDisableType _enable;
        LogEulerOutputModeType _mode;
        LogEnableDisableType _angle;
        LogEnableDisableType _quaternion;
        LogDataFormat _dataFormat;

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
    /// Unlike the other sections, these setters store values unchecked; TerminationType and
    /// TerminationCondition are not range-limited here.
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
            // The default start time is the local time at construction, so two instances made at
            // different moments carry different defaults.
            StartTime = DateTime.Now;
            TerminationControl = false;
            TerminationType = 0;
            TerminationCondition = 1000;
        }
    }
}
