/*
 * Loads and saves the application's settings in an INI file named after the application in the
 * current working directory, using the Win32 profile-string functions, and defines SensorVal, a
 * plain holder for one decoded IMU sample. IniCtrl keeps every settings section in static fields,
 * so all instances and all callers share one set. The constructor creates fresh section objects,
 * Open fills them from the file and records the file name, SetSectionModelData points
 * _sectionModel at the model section that matches ProductInfo.ID, and Save writes the sections
 * back. Numbers are written with the invariant culture. On read, a number that fails to parse
 * becomes 0 or the model's Def_ value, depending on the section.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.IO;
using System.Globalization;


namespace ImuLib
{
    /// <summary>
    /// Every instance method reads and writes the static section fields and the static _filename,
    /// so an IniCtrl object mainly serves as a handle for calling Open, then SetSectionModelData,
    /// then Save. The constructor shown resets the section objects but leaves _filename untouched.
    /// </summary>
    public class IniCtrl
    {
        /// <summary>
        /// INI section names, passed as the first argument of the profile-string calls. SERIAL is
        /// only a prefix: Open and Save append a 1-based index to it.
        /// </summary>
        private static class Section
        {
            public const string LOG = "LOG";
            public const string SERIAL_CONFIG = "SERIAL_CONFIG";
            /// <summary>
            /// Joined with the index string k in Open and Save, so array slot 0 maps to section
            /// SERIAL1 and slot 5 to SERIAL6.
            /// </summary>
            public const string SERIAL = "SERIAL";
            public const string IMU_CONFIG = "IMU_CONFIG";
            public const string OFFSET = "OFFSET";
            public const string SENSING = "SENSING";
            public const string DISPLAY = "DISPLAY";
            /// <summary>
            /// The model_ names are lowercase and pair one-to-one with the static SectionModel
            /// fields below. Open_SectionModel reads each section and Write_SectionModel writes it
            /// under exactly this name, so renaming one constant moves that model to a new section
            /// in the file.
            /// </summary>
            public const string MODEL_8 = "model_8";
            public const string MODEL_37_0 = "model_37_0";
            public const string MODEL_37_1 = "model_37_1";
            public const string MODEL_37_2 = "model_37_2";
            public const string MODEL_37_3 = "model_37_3";
            public const string MODEL_40 = "model_40";
            public const string MODEL_41 = "model_41";
            public const string MODEL_41_2 = "model_41_2";
            public const string MODEL_42 = "model_42";
            public const string MODEL_43 = "model_43";
            public const string MODEL_50 = "model_50";
            public const string MODEL_55_1 = "model_55_1";
            public const string MODEL_55_2 = "model_55_2";
            public const string MODEL_56 = "model_56";
            public const string MODEL_56_2 = "model_56_2";
            public const string MODEL_66 = "model_66";
            public const string MODEL_68 = "model_68";
            public const string MODEL_70 = "model_70"; 
            /// <summary>
            /// Open reads CAL through GetProfileString with Def_Cal as the fallback; Save writes no
            /// CAL key.
            /// </summary>
            public const string CAL = "CAL";
            public const string EULER = "EULER";
        };

        // メンバ変数
        // 変更ファイル名の取得
        static string _filename;

        /// <summary>
        /// Default passed to the direct GetPrivateProfileString calls in Open. The model and CAL
        /// reads use GetProfileString with per-key defaults instead.
        /// </summary>
        static string _defaultValue = string.Empty;


        // INIファイル読み込み
        [DllImport("KERNEL32.DLL", EntryPoint = "GetPrivateProfileString", CharSet = CharSet.Unicode)]
        private static extern uint GetPrivateProfileString(
            string lpAppName, string lpKeyName, string lpDefault,
            StringBuilder lpReturnedString, uint nSize, string lpFileName);

        // INIファイル書き込み
        [DllImport("KERNEL32.DLL", EntryPoint = "WritePrivateProfileString", CharSet = CharSet.Unicode)]
        private static extern uint WritePrivateProfileString(
            string lpAppName, string lpKeyName, string lpString, string lpFileName);

        // 定義数
        private const int IMU_NUM = 6;

        // 内部変数
        private CultureInfo _cult;

        //--- Section ---
        [CLSCompliant(false)]public static SectionLog _sectLog;                       // log設定
        /// <summary>
        /// ConnectNumber sets how many SERIAL sections get a Connect value from the file in Open
        /// and how many SERIAL sections Save writes.
        /// </summary>
        [CLSCompliant(false)]public static SectionSerialConfig _sectSerialConfig;     // Serial共通設定
        /// <summary>
        /// Fixed at IMU_NUM (6) entries and filled by the constructor. Open reads Port for all six
        /// entries, whatever ConnectNumber holds.
        /// </summary>
        [CLSCompliant(false)]public static SectionSerial[] _sectSerial = new SectionSerial[IMU_NUM]; // Serial別設定
        [CLSCompliant(false)]public static SectionIMU[] _sectIMU = new SectionIMU[IMU_NUM];          // IMU設定
        [CLSCompliant(false)]public static SectionImuConfig _sectImuConfig;           // IMU共通設定 IMU_CONFIG
        // IMU別
        [CLSCompliant(false)]public static SectionModel _sectionModel;
        /// <summary>
        /// These per-model settings are private and static. Outside callers see the active one only
        /// through _sectionModel, which Open and SetSectionModelData assign from these fields.
        /// </summary>
        static SectionModel _sectionMODEL_8;
        static SectionModel _sectionMODEL_37_0;
        static SectionModel _sectionMODEL_37_1;
        static SectionModel _sectionMODEL_37_2;
        static SectionModel _sectionMODEL_37_3;
        static SectionModel _sectionMODEL_40;
        static SectionModel _sectionMODEL_41;
        static SectionModel _sectionMODEL_41_2;
        static SectionModel _sectionMODEL_42;
        static SectionModel _sectionMODEL_43;
        static SectionModel _sectionMODEL_50;
        static SectionModel _sectionMODEL_55_1;
        static SectionModel _sectionMODEL_55_2;
        static SectionModel _sectionMODEL_56;
        static SectionModel _sectionMODEL_56_2;
        static SectionModel _sectionMODEL_66;
        static SectionModel _sectionMODEL_68;
        static SectionModel _sectionMODEL_70;

        /// <summary>
        /// Filled from the OFFSET section in Open as short values. Save does not write this
        /// section.
        /// </summary>
        [CLSCompliant(false)]public static SectionOffset _sectOffset;                 // オフセット設定
        [CLSCompliant(false)]public static SectionSensing _sectSensing;               // センシング設定
        [CLSCompliant(false)]public static SectionDisplay _sectDisplay;               // 表示単位
        [CLSCompliant(false)]public static SectionCal _sectCal;                       // キャリブレーション
        [CLSCompliant(false)]public static SectionEuler _sectEuler;                   // アティチュード
        [CLSCompliant(false)]public static SectionMeasureControl _sectMeasureControl; // 計測制御
        //--- Section ---

        public IniCtrl()
        {
            // 親子クラスインスタンス
            _sectLog = new SectionLog();
            // Each constructor call replaces every static section object, so creating another
            // IniCtrl discards settings loaded by an earlier Open while _filename still points at
            // the old file. A Save after that writes the fresh objects' values into that file.
            _sectSerialConfig = new SectionSerialConfig();
            // Both arrays are allocated once in their static initializers with IMU_NUM slots. This
            // loop fills every slot, so Open can index all six without null checks.
            for (int i = 0; i < IMU_NUM; i++)
            {
                _sectSerial[i] = new SectionSerial();
                _sectIMU[i] = new SectionIMU();
            }
            _sectImuConfig = new SectionImuConfig();
            // Placeholder model. Open replaces it with model_37_0, and SetSectionModelData may
            // replace it again.
            _sectionModel = new SectionModel();
            // Each constructor argument follows the section name with the underscores dropped:
            // model_8 gets 8, model_37_0 gets 370, model_41_2 gets 412 and model_56_2 gets 562.
            _sectionMODEL_8 = new SectionModel(8);
            _sectionMODEL_37_0 = new SectionModel(370);
            _sectionMODEL_37_1 = new SectionModel(371);
            _sectionMODEL_37_2 = new SectionModel(372);
            _sectionMODEL_37_3 = new SectionModel(373);
            _sectionMODEL_40 = new SectionModel(40);
            _sectionMODEL_41 = new SectionModel(41);
            _sectionMODEL_41_2 = new SectionModel(412);
            _sectionMODEL_42 = new SectionModel(42);
            _sectionMODEL_43 = new SectionModel(43);
            _sectionMODEL_50 = new SectionModel(50);
            _sectionMODEL_55_1 = new SectionModel(551);
            _sectionMODEL_55_2 = new SectionModel(552);
            _sectionMODEL_56 = new SectionModel(56);
            _sectionMODEL_56_2 = new SectionModel(562);
            _sectionMODEL_66 = new SectionModel(66);
            _sectionMODEL_68 = new SectionModel(68);
            _sectionMODEL_70 = new SectionModel(70); 
            _sectOffset = new SectionOffset();
            _sectSensing = new SectionSensing();
            _sectDisplay = new SectionDisplay();
            _sectCal = new SectionCal();
            _sectEuler = new SectionEuler();
            _sectMeasureControl = new SectionMeasureControl();
            // The invariant culture is used to build SERIAL indices and to format and parse model
            // doubles, so the decimal separator stays '.' on every machine.
            _cult = CultureInfo.InvariantCulture;
        }


        //================================================================
        // INIファイルからReadする
        //  IniFile
        //================================================================
        public void Open(string appname)
        {
            //--- ファイル名 ---
            _filename = Directory.GetCurrentDirectory() + "\\" + appname + ".ini";

            // 読み込みバッファ
            StringBuilder str = new StringBuilder(1024);

            //--- [LOG] ---
            // Log File 保存場所の取得と格納
            GetPrivateProfileString(Section.LOG, "FilePath", _defaultValue, str, (uint)str.Capacity, _filename);
            // Open builds _filename from the working directory at call time, e.g. app name Foo
            // gives <cwd>\Foo.ini, and every later read and Save use that path. The one
            // 1024-character buffer is reused for every direct lookup. Each call overwrites it,
            // and a longer value comes back cut to fit.
            _sectLog.FilePath = str.ToString();

            // Log File Delimiter
            GetPrivateProfileString(Section.LOG, "Delimiter", _defaultValue, str, (uint)str.Capacity, _filename);
            // _tmp is reused for every integer key. TryParse sets it to 0 on failure, so an
            // unparsable value such as "abc" becomes 0 rather than keeping the previous key's
            // number.
            int _tmp;
            int.TryParse(str.ToString(), out _tmp);
            // The int is cast to the enum without checking that it names a defined member, so a
            // stored 9 yields an enum holding 9.
            _sectLog.Delimiter = (LogDelimiterType)_tmp;

            // Log File UnitFlag
            GetPrivateProfileString(Section.LOG, "Unit", _defaultValue, str, (uint)str.Capacity, _filename);
            int.TryParse(str.ToString(), out _tmp);
            _sectLog.Unit = (LogUnitType)_tmp;

            // Log File Save onMeasureStart or Manual
            GetPrivateProfileString(Section.LOG, "Saveon", _defaultValue, str, (uint)str.Capacity, _filename);
            int.TryParse(str.ToString(), out _tmp);
            // SaveOn stays a plain int. No range is enforced here, and Save writes back whatever
            // number it holds.
            _sectLog.SaveOn = _tmp;

            // Log File Comment
            GetPrivateProfileString(Section.LOG, "Comment", _defaultValue, str, (uint)str.Capacity, _filename);
            // The comment text is taken verbatim. Save writes it back the same way.
            _sectLog.Comment = str.ToString();

            // Log File DataFormat
            GetPrivateProfileString(Section.LOG, "DataFormat", _defaultValue, str, (uint)str.Capacity, _filename);
            int.TryParse(str.ToString(), out _tmp);
            _sectLog.DataFormat = (LogDataFormat)_tmp;

            // Log File CountFormat
            GetPrivateProfileString(Section.LOG, "CountFormat", _defaultValue, str, (uint)str.Capacity, _filename);
            int.TryParse(str.ToString(), out _tmp);
            _sectLog.CountFormat = (LogCountFormat)_tmp;

            // Log File CheckSum
            GetPrivateProfileString(Section.LOG, "CheckSum", _defaultValue, str, (uint)str.Capacity, _filename);
            int.TryParse(str.ToString(), out _tmp);
            // CheckSum uses the same enable/disable enum as model Attitude, and the same unchecked
            // cast applies.
            _sectLog.CheckSum = (LogEnableDisableType)_tmp;

            // Log File Divide Samples
            GetPrivateProfileString(Section.LOG, "DivideSamples", _defaultValue, str, (uint)str.Capacity, _filename);
            int.TryParse(str.ToString(), out _tmp);
            _sectLog.DevideSamples = _tmp;

            // Log File Agree
            GetPrivateProfileString(Section.LOG, "Agree", _defaultValue, str, (uint)str.Capacity, _filename);
            int.TryParse(str.ToString(), out _tmp);
            _sectLog.Agree = _tmp;

            //--- [SERIAL_CONFIG] ---
            // Serial Connect Number
            GetPrivateProfileString(Section.SERIAL_CONFIG, "ConnectNumber", _defaultValue, str, (uint)str.Capacity, _filename);
            int.TryParse(str.ToString(), out _tmp);
            // ConnectNumber must be read before the SERIAL loop below, because the loop compares
            // each index against it.
            _sectSerialConfig.ConnectNumber = _tmp;

            // Serial Bud Rate
            GetPrivateProfileString(Section.SERIAL_CONFIG, "BaudRate", _defaultValue, str, (uint)str.Capacity, _filename);
            int.TryParse(str.ToString(), out _tmp);
            _sectSerialConfig.Baudrate = _tmp;

            //--- [SERIALS] ---
            for (int i = 0; i < _sectSerial.Length; i++)
            {
                // k is the 1-based index formatted with the invariant culture: i = 0 reads section
                // SERIAL1 and i = 5 reads SERIAL6.
                string k = (i + 1).ToString(_cult);

                // Only the first ConnectNumber entries take Connect from the file. With
                // ConnectNumber 2, SERIAL1 and SERIAL2 are read and SERIAL3 to SERIAL6 get Connect
                // 0. A ConnectNumber of 0 or less sets all six to 0.
                if ((i + 1) <= _sectSerialConfig.ConnectNumber)
                {
                    // Serial Connect
                    GetPrivateProfileString(Section.SERIAL + k, "Connect", _defaultValue, str, (uint)str.Capacity, _filename);
                    int.TryParse(str.ToString(), out _tmp);
                    _sectSerial[i].Connect = _tmp;
                }
                else
                {
                    // This overwrites any Connect value left from an earlier Open, so entries
                    // beyond ConnectNumber never stay connected.
                    _sectSerial[i].Connect = 0;
                }

                // Serial Port
                GetPrivateProfileString(Section.SERIAL + k, "Port", _defaultValue, str, (uint)str.Capacity, _filename);
                // Port is read for every entry regardless of ConnectNumber, so entries with
                // Connect 0 still keep their stored port numbers.
                int.TryParse(str.ToString(), out _tmp);
                _sectSerial[i].Port = _tmp;
            }

            // IMU File MODEL1
            Open_SectionModel(Section.MODEL_8, ref _sectionMODEL_8);

            // IMU File MODEL2
            Open_SectionModel(Section.MODEL_37_0, ref _sectionMODEL_37_0);

            // IMU File MODEL3
            Open_SectionModel(Section.MODEL_37_1, ref _sectionMODEL_37_1);

            // IMU File MODEL4
            Open_SectionModel(Section.MODEL_37_2, ref _sectionMODEL_37_2);

            // IMU File MODEL5
            Open_SectionModel(Section.MODEL_37_3, ref _sectionMODEL_37_3);

            // IMU File MODEL6
            Open_SectionModel(Section.MODEL_40, ref _sectionMODEL_40);

            // IMU File MODEL7
            Open_SectionModel(Section.MODEL_41, ref _sectionMODEL_41);

            // IMU File MODEL7_2
            Open_SectionModel(Section.MODEL_41_2, ref _sectionMODEL_41_2);

            // IMU File MODEL8
            Open_SectionModel(Section.MODEL_42, ref _sectionMODEL_42);

            // IMU File MODEL9
            Open_SectionModel(Section.MODEL_43, ref _sectionMODEL_43);

            // IMU File MODEL10
            Open_SectionModel(Section.MODEL_50, ref _sectionMODEL_50);

            // IMU File MODEL11
            Open_SectionModel(Section.MODEL_55_1, ref _sectionMODEL_55_1);

            // IMU File MODEL12
            Open_SectionModel(Section.MODEL_55_2, ref _sectionMODEL_55_2);

            // IMU File MODEL13
            Open_SectionModel(Section.MODEL_56, ref _sectionMODEL_56);

            // IMU File MODEL13_2
            Open_SectionModel(Section.MODEL_56_2, ref _sectionMODEL_56_2);

            // IMU File MODEL14
            Open_SectionModel(Section.MODEL_66, ref _sectionMODEL_66);

            // IMU File MODEL15
            Open_SectionModel(Section.MODEL_68, ref _sectionMODEL_68);

            // IMU File MODEL16
            Open_SectionModel(Section.MODEL_70, ref _sectionMODEL_70); 

            // Set Section MODEL
            _sectionModel = _sectionMODEL_37_0;

            //--- [OFFSET] ---
            // Offset Gyro x
            GetPrivateProfileString(Section.OFFSET, "GyroX", _defaultValue, str, (uint)str.Capacity, _filename);
            // Offsets are parsed as short. A stored value outside -32768..32767, such as 40000,
            // fails to parse and becomes 0.
            short _tmp2;
            short.TryParse(str.ToString(), out _tmp2);
            _sectOffset.GyroX = _tmp2;

            // Offset Gyro y
            GetPrivateProfileString(Section.OFFSET, "GyroY", _defaultValue, str, (uint)str.Capacity, _filename);
            short.TryParse(str.ToString(), out _tmp2);
            _sectOffset.GyroY = _tmp2;

            // Offset Gyro z
            GetPrivateProfileString(Section.OFFSET, "GyroZ", _defaultValue, str, (uint)str.Capacity, _filename);
            short.TryParse(str.ToString(), out _tmp2);
            _sectOffset.GyroZ = _tmp2;

            // Offset Accl x
            GetPrivateProfileString(Section.OFFSET, "AcclX", _defaultValue, str, (uint)str.Capacity, _filename);
            short.TryParse(str.ToString(), out _tmp2);
            _sectOffset.AcclX = _tmp2;

            // Offset Accl y
            GetPrivateProfileString(Section.OFFSET, "AcclY", _defaultValue, str, (uint)str.Capacity, _filename);
            short.TryParse(str.ToString(), out _tmp2);
            _sectOffset.AcclY = _tmp2;

            // Offset Accl z
            GetPrivateProfileString(Section.OFFSET, "AcclZ", _defaultValue, str, (uint)str.Capacity, _filename);
            short.TryParse(str.ToString(), out _tmp2);
            _sectOffset.AcclZ = _tmp2;

            //--- [SENSING] ---
            // Sensing Register
            GetPrivateProfileString(Section.SENSING, "Register", _defaultValue, str, (uint)str.Capacity, _filename);
            // Sensing values are kept as plain ints. A failed parse gives 0, as in the LOG
            // section.
            int.TryParse(str.ToString(), out _tmp);
            _sectSensing.Register = _tmp;

            // Sensing Log
            GetPrivateProfileString(Section.SENSING, "LogMode", _defaultValue, str, (uint)str.Capacity, _filename);
            int.TryParse(str.ToString(), out _tmp);
            _sectSensing.LogMode = _tmp;

            // Sensing Special
            GetPrivateProfileString(Section.SENSING, "Special", _defaultValue, str, (uint)str.Capacity, _filename);
            int.TryParse(str.ToString(), out _tmp);
            _sectSensing.Special = _tmp;

            //--- [DISPLAY] ---
            // Display UnitGyro
            GetPrivateProfileString(Section.DISPLAY, "UnitGyro", _defaultValue, str, (uint)str.Capacity, _filename);
            // Display unit strings are stored as read, with no check against a list of known
            // units. Save writes them back unchanged.
            _sectDisplay.UnitGyro = str.ToString();

            // Display UnitAccl
            GetPrivateProfileString(Section.DISPLAY, "UnitAccl", _defaultValue, str, (uint)str.Capacity, _filename);
            _sectDisplay.UnitAccl = str.ToString();

            // Display UnitAttitude
            GetPrivateProfileString(Section.DISPLAY, "UnitAttitude", _defaultValue, str, (uint)str.Capacity, _filename);
            _sectDisplay.UnitEuler = str.ToString();

            //--- [CAL] ---
            // CAL is read through GetProfileString, so unlike the sections above, a missing or
            // invalid value gives Def_Cal instead of 0.
            string _temp = GetProfileString(Section.CAL, "Cal", _sectCal.Def_Cal.ToString());
            // GetProfileString has already replaced an empty result with the default, so this
            // branch sees either the file's text or Def_Cal's text.
            if(int.TryParse(_temp, out _tmp))
            {
                _sectCal.Cal = _tmp;
            }
            else
            {
                _sectCal.Cal = _sectCal.Def_Cal;
            }
        }

        /// <summary>
        /// Reads one model_ section into the given SectionModel. Each key is fetched through
        /// GetProfileString with the object's Def_ value as the default, so a missing key, an empty
        /// value or an unset file name yields that default. A number that then fails to parse falls
        /// back to the same Def_ value. Open calls this for all eighteen model sections and
        /// afterwards sets _sectionModel to model_37_0 until SetSectionModelData chooses another.
        /// </summary>
        private void Open_SectionModel(string _section, ref SectionModel _targetClass)
        {
            // File MODEL
            string _temp = GetProfileString(_section, "model", _targetClass.Def_Model);
            // The model name is taken as returned, with no parsing. It is Def_Model when the key
            // is absent or empty.
            _targetClass.Model = _temp;

            // Gyro Scalar Factor
            double _dTmp;

            // The default is formatted and the value parsed with the invariant culture, as Save
            // writes them, so a saved "0.0151" reads back the same under any current culture.
            _temp = GetProfileString(_section, "Gyro_SF", _targetClass.Def_Gyro_SF.ToString(_cult));
            if (double.TryParse(_temp, _cult, out _dTmp))
            {
                _targetClass.Gyro_SF = _dTmp;
            }
            else
            {
                _targetClass.Gyro_SF = _targetClass.Def_Gyro_SF;
            }

            // Accl Scalar Factor
            _temp = GetProfileString(_section, "Accl_SF", _targetClass.Def_Accl_SF.ToString(_cult));
            if (double.TryParse(_temp, _cult, out _dTmp))
            {
                _targetClass.Accl_SF = _dTmp;
            }
            else
            {
                _targetClass.Accl_SF = _targetClass.Def_Accl_SF;
            }

            // Temp Scalar Factor
            _temp = GetProfileString(_section, "Temp_SF", _targetClass.Def_Temp_SF.ToString(_cult));
            if (double.TryParse(_temp, _cult, out _dTmp))
            {
                _targetClass.Temp_SF = _dTmp;
            }
            else
            {
                _targetClass.Temp_SF = _targetClass.Def_Temp_SF;
            }

            // Temp25
            short _sTmp;

            // Temp25 and the other short keys are formatted and parsed without the invariant
            // culture, unlike the doubles. A value outside the short range, such as 40000, fails
            // to parse and gives Def_Temp25.
            _temp = GetProfileString(_section, "Temp25", _targetClass.Def_Temp25.ToString());
            if (short.TryParse(_temp, out _sTmp))
            {
                _targetClass.Temp25 = _sTmp;
            }
            else
            {
                _targetClass.Temp25 = _targetClass.Def_Temp25;
            }

            // GyroRange
            _temp = GetProfileString(_section, "Gyro_Range", _targetClass.Def_Gyro_Range.ToString());
            // Gyro_Range is a short, while Accl_Range below is a double. Write_SectionModel writes
            // each key in its own type's format.
            if (short.TryParse(_temp, out _sTmp))
            {
                _targetClass.Gyro_Range = _sTmp;
            }
            else
            {
                _targetClass.Gyro_Range = _targetClass.Def_Gyro_Range;
            }

            // AcclRange
            _temp = GetProfileString(_section, "Accl_Range", _targetClass.Def_Accl_Range.ToString(_cult));
            // Parsed with the invariant culture like the scale factors, so "16.5" reads as sixteen
            // and a half on any machine.
            if (double.TryParse(_temp, _cult, out _dTmp))
            {
                _targetClass.Accl_Range = _dTmp;
            }
            else
            {
                _targetClass.Accl_Range = _targetClass.Def_Accl_Range;
            }

            // RateMax
            _temp = GetProfileString(_section, "Rate_Max", _targetClass.Def_Rate_Max.ToString());
            // Rate_Max follows the short pattern: the file value if it parses as short, otherwise
            // Def_Rate_Max.
            if (short.TryParse(_temp, out _sTmp))
            {
                _targetClass.Rate_Max = _sTmp;
            }
            else
            {
                _targetClass.Rate_Max = _targetClass.Def_Rate_Max;
            }

            // Picture
            _temp = GetProfileString(_section, "pict", _targetClass.Def_Pict);
            // GetProfileString never returns an empty file value, so Pict becomes Def_Pict when
            // the key is blank.
            _targetClass.Pict = _temp;

            // Attitude
            _temp = GetProfileString(_section, "Attitude", _targetClass.Def_euler.ToString());
            // Attitude is parsed as a short and cast to the enum without checking the member.
            // Def_euler's default text is its ToString(), which is the member name unless the enum
            // is undefined at that value, so that text fails short.TryParse and the else branch
            // supplies Def_euler directly.
            if (short.TryParse(_temp, out _sTmp))
            {
                _targetClass.Euler = (LogEnableDisableType)_sTmp;
            }
            else
            {
                _targetClass.Euler = _targetClass.Def_euler;
            }
        }

        /// <summary>
        /// Writes the same ten keys that Open_SectionModel reads, for one section. Numbers are
        /// written with the invariant culture, and Euler as its integer value, so the short parse
        /// on reload gives back the same enum. WritePrivateProfileString creates the section or key
        /// when absent.
        /// </summary>
        private void Write_SectionModel(string _section, ref SectionModel _targetClass)
        {
            // File MODEL
            WritePrivateProfileString(_section, "model", _targetClass.Model, _filename);

            // Gyro Scalar Factor
            WritePrivateProfileString(_section, "Gyro_SF", _targetClass.Gyro_SF.ToString(_cult), _filename);

            // Accl Scalar Factor
            WritePrivateProfileString(_section, "Accl_SF", _targetClass.Accl_SF.ToString(_cult), _filename);

            // Temp Scalar Factor
            WritePrivateProfileString(_section, "Temp_SF", _targetClass.Temp_SF.ToString(_cult), _filename);

            // Temp25
            WritePrivateProfileString(_section, "Temp25", _targetClass.Temp25.ToString(_cult), _filename);

            // GyroRange
            WritePrivateProfileString(_section, "Gyro_Range", _targetClass.Gyro_Range.ToString(_cult), _filename);

            // AcclRange
            WritePrivateProfileString(_section, "Accl_Range", _targetClass.Accl_Range.ToString(_cult), _filename);

            // RateMax
            WritePrivateProfileString(_section, "Rate_Max", _targetClass.Rate_Max.ToString(_cult), _filename);

            // Picture
            WritePrivateProfileString(_section, "pict", _targetClass.Pict.ToString(), _filename);

            // Attitude
            WritePrivateProfileString(_section, "Attitude", ((int)_targetClass.Euler).ToString(_cult), _filename);
        }

        /// <summary>
        /// Reads one key and returns the default on every failure path. Example: with "Gyro_SF"
        /// missing, the API copies def into the buffer and def comes back. With "Gyro_SF=" present
        /// but blank, the buffer is empty and retVal keeps def.
        /// </summary>
        private string GetProfileString(string section, string key, string def)
        {
            string retVal = def;

            // Until Open has set _filename, no file is touched and callers get their defaults.
            if (string.IsNullOrEmpty(_filename))
            {
                return retVal;
            }

            try
            {
                // A fresh 1024-character buffer per call, so lookups do not share state with
                // Open's buffer. Longer values are cut to fit.
                StringBuilder sb = new StringBuilder(1024);

                GetPrivateProfileString(section, key, def, sb, (uint)sb.Capacity, _filename);

                if (!string.IsNullOrEmpty(sb.ToString()))
                {
                    retVal = sb.ToString();
                }
            }
            catch
            {
            }

            return retVal;
        }

        //================================================================
        // INIファイルへ出力する
        //  IniFile
        //================================================================
        public void Save()
        {
            // Save writes nothing until Open has set _filename. The field is static, so an Open on
            // any instance enables Save on all of them. Sections written here: LOG, SERIAL_CONFIG,
            // the SERIAL entries, DISPLAY and every model section.
            if (_filename == null)
            {
                return;
            }

            //--- [LOG] ---
            // Log File
            WritePrivateProfileString(Section.LOG, "FilePath", _sectLog.FilePath, _filename);

            // Log File Delimiter
            WritePrivateProfileString(Section.LOG, "Delimiter", ((int)_sectLog.Delimiter).ToString(_cult), _filename);

            // Log File UnitFlag
            WritePrivateProfileString(Section.LOG, "Unit", ((int)_sectLog.Unit).ToString(_cult), _filename);

            // Log File Save onMeasureStart or Manual
            WritePrivateProfileString(Section.LOG, "Saveon", _sectLog.SaveOn.ToString(_cult), _filename);

            // Log File Comment
            WritePrivateProfileString(Section.LOG, "Comment", _sectLog.Comment, _filename);

            // Log File DataFormat
            WritePrivateProfileString(Section.LOG, "DataFormat", ((int)_sectLog.DataFormat).ToString(_cult), _filename);

            // Log File CountFormat
            WritePrivateProfileString(Section.LOG, "CountFormat", ((int)_sectLog.CountFormat).ToString(_cult), _filename);

            // Log File CheckSum
            WritePrivateProfileString(Section.LOG, "CheckSum", ((int)_sectLog.CheckSum).ToString(_cult), _filename);

            // Log File Divide Samples
            WritePrivateProfileString(Section.LOG, "DivideSamples", _sectLog.DevideSamples.ToString(_cult), _filename);

            // Log File Agree
            WritePrivateProfileString(Section.LOG, "Agree", _sectLog.Agree.ToString(_cult), _filename);

            //--- [SERIAL_CONFIG] ---
            // Serial
            WritePrivateProfileString(Section.SERIAL_CONFIG, "ConnectNumber", _sectSerialConfig.ConnectNumber.ToString(_cult), _filename);
            // ConnectNumber is saved as held in memory, and the next Open uses it to decide which
            // SERIAL sections get a Connect value.
            WritePrivateProfileString(Section.SERIAL_CONFIG, "BaudRate", _sectSerialConfig.Baudrate.ToString(_cult), _filename);

            //--- [SERIALS] ---
            for (int i = 0; i < _sectSerialConfig.ConnectNumber; i++)
            {
                // Only SERIAL1 to SERIAL<ConnectNumber> are written. With ConnectNumber 3, SERIAL4
                // to SERIAL6 keep whatever the file already holds, and the next Open reads their
                // Connect as 0 anyway.
                string k = (i + 1).ToString(_cult);

                // Serial
                WritePrivateProfileString(Section.SERIAL + k, "Connect", _sectSerial[i].Connect.ToString(_cult), _filename);
                // Port is written alongside Connect, but only for the entries this loop visits.
                WritePrivateProfileString(Section.SERIAL + k, "Port", _sectSerial[i].Port.ToString(_cult), _filename);
            }

            //--- [DISPLAY] ---
            // Display UnitGyro
            WritePrivateProfileString(Section.DISPLAY, "UnitGyro", _sectDisplay.UnitGyro, _filename);

            // Display UnitAccl
            WritePrivateProfileString(Section.DISPLAY, "UnitAccl", _sectDisplay.UnitAccl, _filename);

            // Display UnitAttitude
            WritePrivateProfileString(Section.DISPLAY, "UnitAttitude", _sectDisplay.UnitEuler, _filename);

            // IMU File MODEL
            Write_SectionModel(Section.MODEL_8, ref _sectionMODEL_8);

            // IMU File MODEL
            Write_SectionModel(Section.MODEL_37_0, ref _sectionMODEL_37_0);

            // IMU File MODEL
            Write_SectionModel(Section.MODEL_37_1, ref _sectionMODEL_37_1);

            // IMU File MODEL
            Write_SectionModel(Section.MODEL_37_2, ref _sectionMODEL_37_2);

            // IMU File MODEL
            Write_SectionModel(Section.MODEL_37_3, ref _sectionMODEL_37_3);

            // IMU File MODEL
            Write_SectionModel(Section.MODEL_40, ref _sectionMODEL_40);

            // Save re-reads the model_41 Attitude value from the file before writing it.
            // SetSectionModelData forces Euler to disabled in memory for version 1 and 2 of this
            // product, and without this reload that forced value would be written back and
            // overwrite the user's stored setting. A value that does not parse falls back to
            // Def_euler. The forced value is put back in memory after the write.
            LogEnableDisableType _euler = _sectionMODEL_41.Euler;
            // The condition matches the G370PDF0 case in SetSectionModelData exactly. If one is
            // changed, the other must change with it, or the forced or restored value leaks into
            // the file.
            if((ProductInfo.ID == ImuProductID.ID_G370PDF0) && (ProductInfo.Version <= 2))
            {
                short _p;
                // The fallback text here is Def_euler's ToString(), as in Open_SectionModel, so a
                // missing or non-numeric key ends in the else branch.
                string _k = GetProfileString(Section.MODEL_41, "Attitude", _sectionMODEL_41.Def_euler.ToString());
                if(short.TryParse(_k, out _p))
                {
                    _sectionMODEL_41.Euler = (LogEnableDisableType)(_p);
                }
                else
                {
                    _sectionMODEL_41.Euler = _sectionMODEL_41.Def_euler;
                }
            }
            // IMU File MODEL
            Write_SectionModel(Section.MODEL_41, ref _sectionMODEL_41);
            _sectionMODEL_41.Euler = _euler;

            // IMU File MODEL
            Write_SectionModel(Section.MODEL_41_2, ref _sectionMODEL_41_2);

            // IMU File MODEL
            Write_SectionModel(Section.MODEL_42, ref _sectionMODEL_42);

            // IMU File MODEL
            Write_SectionModel(Section.MODEL_43, ref _sectionMODEL_43);

            // IMU File MODEL
            Write_SectionModel(Section.MODEL_50, ref _sectionMODEL_50);

            // IMU File MODEL
            Write_SectionModel(Section.MODEL_55_1, ref _sectionMODEL_55_1);

            // IMU File MODEL
            Write_SectionModel(Section.MODEL_55_2, ref _sectionMODEL_55_2);

            // IMU File MODEL
            Write_SectionModel(Section.MODEL_56, ref _sectionMODEL_56);

            // IMU File MODEL
            Write_SectionModel(Section.MODEL_56_2, ref _sectionMODEL_56_2);

            // IMU File MODEL
            Write_SectionModel(Section.MODEL_66, ref _sectionMODEL_66);

            // IMU File MODEL
            Write_SectionModel(Section.MODEL_68, ref _sectionMODEL_68);

            // IMU File MODEL
            Write_SectionModel(Section.MODEL_70, ref _sectionMODEL_70);

        }

        /// <summary>
        /// Picks the active model section from ProductInfo.ID. Call it after Open, because Open
        /// reloads every model field and resets _sectionModel to model_37_0. An unlisted ID leaves
        /// _sectionModel as it was, which right after Open is model_37_0.
        /// </summary>
        public void SetSectionModelData()
        {
            switch (ProductInfo.ID)
            {
                // Both V340 product IDs share the model_8 settings, so changing one in memory
                // affects the other.
                case ImuProductID.ID_V340PDD_0805:
                    _sectionModel = _sectionMODEL_8;
                    break;
                case ImuProductID.ID_V340PDD_0806:
                    _sectionModel = _sectionMODEL_8;
                    break;
                case ImuProductID.ID_G320PDG:
                    _sectionModel = _sectionMODEL_37_0;
                    break;
                case ImuProductID.ID_G364PDC0:
                    _sectionModel = _sectionMODEL_37_1;
                    break;
                case ImuProductID.ID_G364PDCA:
                    _sectionModel = _sectionMODEL_37_2;
                    break;
                case ImuProductID.ID_G354PDH0:
                    _sectionModel = _sectionMODEL_37_3;
                    break;
                case ImuProductID.ID_G365PDF0:
                    _sectionModel = _sectionMODEL_40;
                    break;
                case ImuProductID.ID_G370PDF0:
                    // Versions 1 and 2 get Euler forced to disabled in memory before the
                    // assignment below, so _sectionModel carries the disabled value. Save reloads
                    // the stored value before writing model_41 and then restores this forced one.
                    if (ProductInfo.Version <= 2)
                    {
                        // Ver.1/2は非対応なので無効に上書き
                        _sectionMODEL_41.Euler = LogEnableDisableType.TypeDisable;
                    }
                    _sectionModel = _sectionMODEL_41;
                    break;
                case ImuProductID.ID_G370PDS0:
                    // Pairs with model_41_2, while ID_G370PDF0 above uses model_41. Each ID keeps
                    // its own Attitude setting.
                    _sectionModel = _sectionMODEL_41_2;
                    break;
                case ImuProductID.ID_G365PDC0:
                    _sectionModel = _sectionMODEL_42;
                    break;
                case ImuProductID.ID_G370PDC0:
                    _sectionModel = _sectionMODEL_43;
                    break;
                case ImuProductID.ID_G325PDF0:
                    _sectionModel = _sectionMODEL_50;
                    break;
                case ImuProductID.ID_G366PDG0:
                    _sectionModel = _sectionMODEL_55_1;
                    break;
                case ImuProductID.ID_G330PDG0:
                    _sectionModel = _sectionMODEL_55_2;
                    break;
                case ImuProductID.ID_G370PDG0:
                    _sectionModel = _sectionMODEL_56;
                    break;
                case ImuProductID.ID_G370PDT0:
                    _sectionModel = _sectionMODEL_56_2;
                    break;
                case ImuProductID.ID_G570PR:
                    _sectionModel = _sectionMODEL_66;
                    break;
                case ImuProductID.ID_G570PR20:
                    _sectionModel = _sectionMODEL_68;
                    break;
                case ImuProductID.ID_G355QDG0:
                    _sectionModel = _sectionMODEL_70;
                    break;
                // With no match, _sectionModel keeps its previous model, and no Euler override is
                // applied.
                default:
                    // 何もしない
                    break;
            }
        }
    }

    /// <summary>
    /// センサ値クラス
    /// </summary>
    public class SensorVal
    {
        /// <summary>
        /// Each measured channel is kept in three forms: an int Dec field, a short 16Dec field and
        /// a double scaled field. The properties store and return exactly what is set and convert
        /// nothing between the forms, so they agree only if the caller sets all three.
        /// </summary>
        private byte _ndFlagH;
        private byte _ndFlagL;
        /// <summary>
        /// Temperature follows the same three-form pattern, with two scaled fields, one per unit,
        /// instead of one.
        /// </summary>
        private int _tempDec;
        private short _temp16Dec;
        private double _tempDegreeC;
        private double _tempDegreeF;
        private int _gxDec;
        private short _gx16Dec;
        private double _gxDps;
        private int _gyDec;
        private short _gy16Dec;
        private double _gyDps;
        private int _gzDec;
        private short _gz16Dec;
        private double _gzDps;
        private int _axDec;
        private short _ax16Dec;
        private double _axMg;
        private int _ayDec;
        private short _ay16Dec;
        private double _ayMg;
        private int _azDec;
        private short _az16Dec;
        private double _azMg;
        /// <summary>
        /// ATotal is a separate stored value and is not derived here from the three axis fields.
        /// </summary>
        private double _aTotal;
        private byte _gpioLevel;
        private byte _gpioInout;
        /// <summary>
        /// The sampling counter is a 16-bit unsigned value, which is why its property is marked not
        /// CLS-compliant.
        /// </summary>
        private UInt16 _samplingCount;
        /// <summary>
        /// The Roll, Pitch and Yaw fields follow the same int, short and double pattern as the gyro
        /// and accelerometer channels.
        /// </summary>
        private int _rollDec;
        private short _roll16Dec;
        private double _rollValue;
        private int _pitchDec;
        private short _pitch16Dec;
        private double _pitchValue;
        private int _yawDec;
        private short _yaw16Dec;
        private double _yawValue;
        /// <summary>
        /// Four quaternion components, each in the same three forms as the other channels.
        /// </summary>
        private int _quaternion0Dec;
        private short _quaternion016Dec;
        private double _quaternion0Value;
        private int _quaternion1Dec;
        private short _quaternion116Dec;
        private double _quaternion1Value;
        private int _quaternion2Dec;
        private short _quaternion216Dec;
        private double _quaternion2Value;
        private int _quaternion3Dec;
        private short _quaternion316Dec;
        private double _quaternion3Value;
        /// <summary>
        /// The received and the calculated checksums are held separately. This class does not
        /// compare them.
        /// </summary>
        private UInt16 _checksum;
        private UInt16 _calculatechecksum;

        /// <summary>
        /// NDﾌﾗｸﾞ(上位ﾊﾞｲﾄ)
        /// </summary>
        public byte NDFlagH
        {
            get { return this._ndFlagH; }
            set { this._ndFlagH = value; }
        }
        /// <summary>
        /// NDﾌﾗｸﾞ(下位ﾊﾞｲﾄ)
        /// </summary>
        public byte NDFlagL
        {
            get { return this._ndFlagL; }
            set { this._ndFlagL = value; }
        }
        /// <summary>
        /// 温度(10進数)
        /// </summary>
        public int TempDec
        {
            get { return this._tempDec; }
            set { this._tempDec = value; }
        }
        /// <summary>
        /// 温度(16進数)
        /// </summary>
        public short Temp16Dec
        {
            get { return this._temp16Dec; }
            set { this._temp16Dec = value; }
        }
        /// <summary>
        /// 温度C
        /// </summary>
        public double TempDegreeC
        {
            // Setting TempDegreeC does not update TempDegreeF. Each property has its own field.
            get { return this._tempDegreeC; }
            set { this._tempDegreeC = value; }
        }
        /// <summary>
        /// 温度F
        /// </summary>
        public double TempDegreeF
        {
            get { return this._tempDegreeF; }
            set { this._tempDegreeF = value; }
        }
        /// <summary>
        /// GX(10進数)
        /// </summary>
        public int GXDec
        {
            get { return this._gxDec; }
            set { this._gxDec = value; }
        }
        /// <summary>
        /// GX(16進数)
        /// </summary>
        public short GX16Dec
        {
            // The setter takes any short and leaves GXDec and GXDps unchanged.
            get { return this._gx16Dec; }
            set { this._gx16Dec = value; }
        }
        /// <summary>
        /// GX[dps]
        /// </summary>
        public double GXDps
        {
            get { return this._gxDps; }
            set { this._gxDps = value; }
        }
        /// <summary>
        /// GY(10進数)
        /// </summary>
        public int GYDec
        {
            get { return this._gyDec; }
            set { this._gyDec = value; }
        }
        /// <summary>
        /// GY(16進数)
        /// </summary>
        public short GY16Dec
        {
            get { return this._gy16Dec; }
            set { this._gy16Dec = value; }
        }
        /// <summary>
        /// GY[dps]
        /// </summary>
        public double GYDps
        {
            get { return this._gyDps; }
            set { this._gyDps = value; }
        }
        /// <summary>
        /// GZ(10進数)
        /// </summary>
        public int GZDec
        {
            get { return this._gzDec; }
            set { this._gzDec = value; }
        }
        /// <summary>
        /// GZ(16進数)
        /// </summary>
        public short GZ16Dec
        {
            get { return this._gz16Dec; }
            set { this._gz16Dec = value; }
        }
        /// <summary>
        /// GZ[dps]
        /// </summary>
        public double GZDps
        {
            get { return this._gzDps; }
            set { this._gzDps = value; }
        }
        /// <summary>
        /// AX(10進数)[mg(x1000G)]
        /// </summary>
        public int AXDec
        {
            get { return this._axDec; }
            set { this._axDec = value; }
        }
        /// <summary>
        /// AX(16進数)
        /// </summary>
        public short AX16Dec
        {
            get { return this._ax16Dec; }
            set { this._ax16Dec = value; }
        }
        /// <summary>
        /// AX[mg]
        /// </summary>
        public double AXmg
        {
            get { return this._axMg; }
            set { this._axMg = value; }
        }
        /// <summary>
        /// AY(10進数)[mg(x1000G)]
        /// </summary>
        public int AYDec
        {
            get { return this._ayDec; }
            set { this._ayDec = value; }
        }
        /// <summary>
        /// AY(16進数)
        /// </summary>
        public short AY16Dec
        {
            get { return this._ay16Dec; }
            set { this._ay16Dec = value; }
        }
        /// <summary>
        /// AY[mg]
        /// </summary>
        public double AYmg
        {
            get { return this._ayMg; }
            set { this._ayMg = value; }
        }
        /// <summary>
        /// AZ(10進数)[mg(x1000G)]
        /// </summary>
        public int AZDec
        {
            get { return this._azDec; }
            set { this._azDec = value; }
        }
        /// <summary>
        /// AZ(16進数)
        /// </summary>
        public short AZ16Dec
        {
            get { return this._az16Dec; }
            set { this._az16Dec = value; }
        }
        /// <summary>
        /// AZ[mg]
        /// </summary>
        public double AZmg
        {
            get { return this._azMg; }
            set { this._azMg = value; }
        }
        /// <summary>
        /// ATotal[mg]
        /// </summary>
        public double ATotal
        {
            // The setter stores the given total as is and does not recompute it from AXmg, AYmg
            // and AZmg.
            get { return this._aTotal; }
            set { this._aTotal = value; }
        }
        /// <summary>
        /// GPIOﾚﾍﾞﾙ
        /// </summary>
        public byte GpioLevel
        {
            get { return this._gpioLevel; }
            set { this._gpioLevel = value; }
        }
        /// <summary>
        /// GPIO入出力
        /// </summary>
        public byte GpioInout
        {
            get { return this._gpioInout; }
            set { this._gpioInout = value; }
        }
        /// <summary>
        /// ｻﾝﾌﾟﾘﾝｸﾞｶｳﾝﾀ
        /// </summary>
        [CLSCompliant(false)]
        public UInt16 SamplingCount
        {
            // A UInt16 property, so the [CLSCompliant(false)] marking is required for it on a
            // CLS-compliant assembly.
            get { return this._samplingCount; }
            set { this._samplingCount = value; }
        }
        /// <summary>
        /// Roll(10進数)
        /// </summary>
        public int RollDec
        {
            get { return this._rollDec; }
            set { this._rollDec = value; }
        }
        /// <summary>
        /// Roll(16進数)
        /// </summary>
        public short Roll16Dec
        {
            get { return this._roll16Dec; }
            set { this._roll16Dec = value; }
        }
        /// <summary>
        /// Rollの値
        /// </summary>
        public double RollValue
        {
            get { return this._rollValue; }
            set { this._rollValue = value; }
        }
        /// <summary>
        /// Pitch(10進数)
        /// </summary>
        public int PitchDec
        {
            get { return this._pitchDec; }
            set { this._pitchDec = value; }
        }
        /// <summary>
        /// Pitch(16進数)
        /// </summary>
        public short Pitch16Dec
        {
            get { return this._pitch16Dec; }
            set { this._pitch16Dec = value; }
        }
        /// <summary>
        /// Pitchの値
        /// </summary>
        public double PitchValue
        {
            get { return this._pitchValue; }
            set { this._pitchValue = value; }
        }
        /// <summary>
        /// Yaw(10進数)
        /// </summary>
        public int YawDec
        {
            get { return this._yawDec; }
            set { this._yawDec = value; }
        }
        /// <summary>
        /// Yaw(16進数)
        /// </summary>
        public short Yaw16Dec
        {
            get { return this._yaw16Dec; }
            set { this._yaw16Dec = value; }
        }
        /// <summary>
        /// Yawの値
        /// </summary>
        public double YawValue
        {
            get { return this._yawValue; }
            set { this._yawValue = value; }
        }
        /// <summary>
        /// 四元数0(10進数)
        /// </summary>
        public int Quaternion0Dec
        {
            get { return this._quaternion0Dec; }
            set { this._quaternion0Dec = value; }
        }
        /// <summary>
        /// 四元数0(16進数)
        /// </summary>
        public short Quaternion016Dec
        {
            get { return this._quaternion016Dec; }
            set { this._quaternion016Dec = value; }
        }
        /// <summary>
        /// 四元数0の値
        /// </summary>
        public double Quaternion0Value
        {
            get { return this._quaternion0Value; }
            set { this._quaternion0Value = value; }
        }
        /// <summary>
        /// 四元数1(10進数)
        /// </summary>
        public int Quaternion1Dec
        {
            get { return this._quaternion1Dec; }
            set { this._quaternion1Dec = value; }
        }
        /// <summary>
        /// 四元数1(16進数)
        /// </summary>
        public short Quaternion116Dec
        {
            get { return this._quaternion116Dec; }
            set { this._quaternion116Dec = value; }
        }
        /// <summary>
        /// 四元数1の値
        /// </summary>
        public double Quaternion1Value
        {
            get { return this._quaternion1Value; }
            set { this._quaternion1Value = value; }
        }
        /// <summary>
        /// 四元数2(10進数)
        /// </summary>
        public int Quaternion2Dec
        {
            get { return this._quaternion2Dec; }
            set { this._quaternion2Dec = value; }
        }
        /// <summary>
        /// 四元数2(16進数)
        /// </summary>
        public short Quaternion216Dec
        {
            get { return this._quaternion216Dec; }
            set { this._quaternion216Dec = value; }
        }
        /// <summary>
        /// 四元数2の値
        /// </summary>
        public double Quaternion2Value
        {
            get { return this._quaternion2Value; }
            set { this._quaternion2Value = value; }
        }
        /// <summary>
        /// 四元数3(10進数)
        /// </summary>
        public int Quaternion3Dec
        {
            get { return this._quaternion3Dec; }
            set { this._quaternion3Dec = value; }
        }
        /// <summary>
        /// 四元数3(16進数)
        /// </summary>
        public short Quaternion316Dec
        {
            get { return this._quaternion316Dec; }
            set { this._quaternion316Dec = value; }
        }
        /// <summary>
        /// 四元数3の値
        /// </summary>
        public double Quaternion3Value
        {
            get { return this._quaternion3Value; }
            set { this._quaternion3Value = value; }
        }
        /// <summary>
        /// ﾁｪｯｸｻﾑ
        /// </summary>
        [CLSCompliant(false)]
        public UInt16 CheckSum
        {
            // Stores the checksum as given. CalculateCheckSum below is independent of it.
            get { return this._checksum; }
            set { this._checksum = value; }
        }
        /// <summary>
        /// 算出ﾁｪｯｸｻﾑ
        /// </summary>
        [CLSCompliant(false)]
        public UInt16 CalculateCheckSum
        {
            get { return this._calculatechecksum; }
            set { this._calculatechecksum = value; }
        }
        // インスタンス複製用メソッド
        public object Clone()
        {
            // MemberwiseClone makes a shallow copy, and every field of this class is a value type,
            // so the copy shares no state with the original. The result is typed object, so
            // callers must cast it back to SensorVal.
            return this.MemberwiseClone();
        }
    }
}
