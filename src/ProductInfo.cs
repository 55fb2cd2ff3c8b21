namespace ImuLib
{
    /// <summary>
    /// The connected sensor, set by the caller once it has identified it. The output-format flags
    /// read the settings held in IniCtrl, so those settings drive the Parser.
    /// </summary>
    public static class ProductInfo
    {
        static ImuProductID _id = ImuProductID.ID_Unknown;
        static int _version;

        public static ImuProductID ID { get => _id; set => _id = value; }
        /// <summary>
        /// Firmware version of the connected sensor.
        /// </summary>
        public static int Version { get => _version; set => _version = value; }

        public static bool IsFormat32bit
        {
            get { return IniCtrl._sectLog.DataFormat == LogDataFormat.Format32Bit; }
        }
        /// <summary>
        /// Attitude output needs both the model's Euler setting (which SetSectionModelData clears
        /// for models without it) and the EULER section's Enable.
        /// </summary>
        public static bool IsEuler
        {
            get { return IniCtrl._sectionModel.Euler == LogEnableDisableType.TypeEnable && IniCtrl._sectEuler.Enable == LogEnableDisableType.TypeEnable; }
        }
        public static bool IsAngleOutput
        {
            get { return IniCtrl._sectEuler.Angle == LogEnableDisableType.TypeEnable; }
        }
        public static bool IsQuaternionOutput
        {
            get { return IniCtrl._sectEuler.Quaternion == LogEnableDisableType.TypeEnable; }
        }
        public static bool IsFormat32bitEuler
        {
            get { return IniCtrl._sectEuler.DataFormat == LogDataFormat.Format32Bit; }
        }
        public static LogEulerOutputModeType Mode
        {
            get { return IniCtrl._sectEuler.Mode; }
        }
    }
}
