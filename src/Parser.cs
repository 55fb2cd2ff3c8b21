/*
 * Turns fixed-length binary burst packets from an inertial sensor into raw integer readings,
 * scales them into physical units, tracks lost packets and builds delimited log rows and matching
 * header rows. Init loads scale factors and offsets from IniCtrl and sets how far the device
 * sample counter should advance per packet. ParseBytes calls ConvertBytesData, which uses
 * ByteToNumber, ByteToNumberEuler and CalculateChecksum, and then fills Sens and the loss
 * counters. JoinStrings writes a row from Sens, ErrorStrings writes a filler row of NG values, and
 * both share the elapsed-time and row-number counters that the Interval setter resets.
 * GetLogHeader builds header arrays whose column count and order must stay equal to those rows.
 */
using System;
using System.Globalization;
using System.Linq;

namespace ImuLib
{
    public class Parser
    {
        /// <summary>
        /// Result of the last successful ParseBytes; JoinStrings reads from it, so a row shows the
        /// last good packet.
        /// </summary>
        public SensorVal Sens;
        /// <summary>
        /// Time base for Interval: the interval and elapsed time are held in ticks of 1/2000 s.
        /// </summary>
        const int MAX_SPS = 2000;

        //デバイスアドレス
        private byte _burstAddr;
        public byte BurstAddr { get => _burstAddr; set => _burstAddr = value; }

        //ログデータ区切り文字
        private string _kugirimoji = String.Empty;
        public string Kugiri { get => _kugirimoji; set => _kugirimoji = value; }

        //データ出力レート
        private decimal _interval;
        /// <summary>
        /// Getter and setter convert between seconds and ticks. Setting 0.001 s stores 2 ticks, and
        /// the getter gives 2 / 2000 = 0.001 again.
        /// </summary>
        public float Interval //sec
        {
            get => (float)_interval / MAX_SPS;
            set
            {
                _interval = (decimal)(value * MAX_SPS);
                // Starts one interval below zero because each row adds an interval before it
                // prints. With 2 ticks, the first row prints 0.0000 and the second prints 0.0010.
                _intervalCounter = -(decimal)(value * MAX_SPS);
                _samplingCounter = 0;
            }
        }

        //ロスパケットのカウンタ
        private int _lostDataCounter;
        /// <summary>
        /// ParseBytes sets it to the number of packets missing before the current one, and
        /// ErrorStrings lowers it by one on each call.
        /// </summary>
        public int LostDataCounter { get => _lostDataCounter; set => _lostDataCounter = value; }

        /// <summary>
        /// Elapsed time in ticks, printed in the time column as ticks / MAX_SPS.
        /// </summary>
        private decimal _intervalCounter;
        /// <summary>
        /// Log row number. JoinStrings and ErrorStrings both advance it, and only the Interval
        /// setter resets it.
        /// </summary>
        private int _samplingCounter;
        /// <summary>
        /// Device sample counter from the previous packet, used to measure the gap to the next one.
        /// </summary>
        private ushort _prevSamplingCount;
        /// <summary>
        /// Step the device sample counter should take between two packets at the current output
        /// rate, set by Init.
        /// </summary>
        private int _deltaCount;
        /// <summary>
        /// Scale factors per raw LSB, loaded from the model section of IniCtrl.
        /// </summary>
        private double _sfGyro;
        private double _sfAccl;
        private double _sfTemp;
        /// <summary>
        /// Raw temperature reading that stands for 25 °C.
        /// </summary>
        private short _sfTemp25;
        private short _offsetGx;
        private short _offsetGy;
        private short _offsetGz;
        private short _offsetAx;
        private short _offsetAy;
        private short _offsetAz;
        /// <summary>
        /// Set to 2^-16, so a 32-bit reading is scaled back onto the same LSB scale as its 16-bit
        /// form.
        /// </summary>
        private double _division;

        //ヘッダ列の配列作成数（変更しないこと）
        private string[] _logHeaderDateTime = new string[] {
            "date:", String.Empty, "start_time:",
            String.Empty, String.Empty, String.Empty, String.Empty, String.Empty, String.Empty, String.Empty, String.Empty, String.Empty, String.Empty
        };
        private string[] _logHeaderProdId = new string[] { "PROD_ID: ", String.Empty, "VERSION: ", String.Empty, "SERIAL_NUM: ", String.Empty, String.Empty, String.Empty, String.Empty, String.Empty, String.Empty,  };
        private string[] _logHeaderCondition_1 = new string[] {
            "COM Port: ", String.Empty, "Rate[Sps]: ", String.Empty, "FilterType: ", String.Empty, "TAP: ",
            String.Empty, String.Empty, String.Empty, String.Empty
        };
        private string[] _logHeaderCondition_2 = new string[] {
            "SF_Gyro[dps/LSB]: ", String.Empty, "SF_Accl[mG/LSB]: ", String.Empty, String.Empty, String.Empty,
            String.Empty, String.Empty, String.Empty, String.Empty, String.Empty
        };
        private string[] _logHeaderComment = new string[] { "Comment:", String.Empty, String.Empty, String.Empty, String.Empty, String.Empty, String.Empty, String.Empty, String.Empty, String.Empty, String.Empty, };
        /// <summary>
        /// Raw-value column labels in the order JoinStrings writes Digit rows: counters, gyro,
        /// accelerometer, then temperature.
        /// </summary>
        private string[] _logHeaderDigit = new string[] { "Sample No.", "time[sec]", "Gx[dec]", "Gy[dec]", "Gz[dec]", "Ax[dec]", "Ay[dec]", "Az[dec]", "Ts[dec]" };
        /// <summary>
        /// Scaled column labels in the order JoinStrings writes Scale rows, including the computed
        /// ATotal and both temperature units.
        /// </summary>
        private string[] _logHeaderScale = new string[] { "Sample No.", "time[sec]", "Gx", "Gy", "Gz", "Ax", "Ay", "Az", "ATotal", "Ts[deg.C]", "Ts[deg.F]" };
        private string[] _logHeaderEulerDigit = new string[] { "Ang1[dec]", "Ang2[dec]", "Ang3[dec]", "QTN-0", "QTN-1", "QTN-2", "QTN-3" };
        private string[] _logHeaderEulerDigitAInc = new string[] { "Ang1(X)[dec]", "Ang2(Y)[dec]", "-" };
        private string[] _logHeaderEulerDigitAEuler = new string[] { "Ang1(Roll)[dec]", "Ang2(Pitch)[dec]", "Ang3(Yaw)[dec]" };
        private string[] _logHeaderEulerScale = new string[] { "Ang1", "Ang2", "Ang3", "QTN-0", "QTN-1", "QTN-2", "QTN-3" };
        private string[] _logHeaderEulerScaleAInc = new string[] { "Ang1(X)", "Ang2(Y)", "-" };
        private string[] _logHeaderEulerScaleAEuler = new string[] { "Ang1(Roll)", "Ang2(Pitch)", "Ang3(Yaw)" };
        private string[] _logHeaderAdditions = new string[] { "GPIO[hex]", "SamplingCount", "CheckSum", "CheckResult" };

        /// <summary>
        /// Invariant culture, so decimals in the log always use a dot whatever the system locale.
        /// </summary>
        CultureInfo _cult;

        /// <summary>
        /// Sets comma as the delimiter and a 1 ms interval, which also resets the row counters. It
        /// then loads the same calibration as Init. _deltaCount starts at 1 until Init sets it for
        /// the real rate.
        /// </summary>
        public Parser()
        {
            Sens = new SensorVal();
            Kugiri = ",";
            Interval = 0.001f;
            _sfGyro = IniCtrl._sectionModel.Gyro_SF;
            _sfAccl = IniCtrl._sectionModel.Accl_SF;
            _sfTemp = IniCtrl._sectionModel.Temp_SF;
            _sfTemp25 = IniCtrl._sectionModel.Temp25;
            _offsetGx = IniCtrl._sectOffset.GyroX;
            _offsetGy = IniCtrl._sectOffset.GyroY;
            _offsetGz = IniCtrl._sectOffset.GyroZ;
            _offsetAx = IniCtrl._sectOffset.AcclX;
            _offsetAy = IniCtrl._sectOffset.AcclY;
            _offsetAz = IniCtrl._sectOffset.AcclZ;
            _samplingCounter = 0;
            _prevSamplingCount = 0;
            _deltaCount = 1;
            _cult = CultureInfo.InvariantCulture;

            // 1 / 65536.
            _division = 1.0 / Math.Pow(2, 16);
        }

        /// <summary>
        /// 初期化を行います
        /// </summary>
        /// <param name="dataOutputRate">DataOutputRate</param>
        public void Init(float dataOutputRate)
        {
            // Reloads calibration, clears loss tracking and derives _deltaCount from the model,
            // its version and the output rate in samples per second. It does not reset the row or
            // time counters.
            _prevSamplingCount = 0;
            LostDataCounter = 0;
            _sfGyro = IniCtrl._sectionModel.Gyro_SF;
            _sfAccl = IniCtrl._sectionModel.Accl_SF;
            _sfTemp = IniCtrl._sectionModel.Temp_SF;
            _sfTemp25 = IniCtrl._sectionModel.Temp25;
            _offsetGx = IniCtrl._sectOffset.GyroX;
            _offsetGy = IniCtrl._sectOffset.GyroY;
            _offsetGz = IniCtrl._sectOffset.GyroZ;
            _offsetAx = IniCtrl._sectOffset.AcclX;
            _offsetAy = IniCtrl._sectOffset.AcclY;
            _offsetAz = IniCtrl._sectOffset.AcclZ;

            // For these models, some rates count at 2000 per second and others at 1000. The result
            // is truncated: rate 200 on a version above 2 gives 1000 / 200 = 5, and rate 400 gives
            // 2000 / 400 = 5.
            if (ProductInfo.ID == ImuProductID.ID_G370PDF0 || ProductInfo.ID == ImuProductID.ID_G370PDS0)
            {
                // G370
                if ((ProductInfo.Version <= 2) || (dataOutputRate == 2000f) || (dataOutputRate == 400f) || (dataOutputRate == 80f))
                {
                    _deltaCount = (int)(2000 / dataOutputRate);
                }
                else
                {
                    _deltaCount = (int)(1000 / dataOutputRate);
                }
            }
            else if (ProductInfo.ID == ImuProductID.ID_G370PDC0)
            {
                // Same split as above, without the version check.
                if ((dataOutputRate == 2000f) || (dataOutputRate == 400f) || (dataOutputRate == 80f))
                {
                    _deltaCount = (int)(2000 / dataOutputRate);
                }
                else
                {
                    _deltaCount = (int)(1000 / dataOutputRate);
                }
            }
            else
            {
                // Other models read the internal sampling-rate setting. For example, setting 1
                // with an output rate of 1000 gives 4000 / 1000 = 4. Unknown settings fall back to
                // the 2000-per-second base.
                int setRate = IniCtrl._sectImuConfig.SamplingRate;    //--Sampling Rate Setting
                if (setRate == 3)          // 2000sps
                {
                    _deltaCount = (int)(2000 / dataOutputRate);
                }
                else if (setRate == 1)     // 4000sps
                {
                    _deltaCount = (int)(4000 / dataOutputRate);
                }
                else if (setRate == 7)     // 1000sps
                {
                    _deltaCount = (int)(1000 / dataOutputRate);
                }
                else
                {
                    _deltaCount = (int)(2000 / dataOutputRate);
                }
            }
        }

        /// <summary>
        /// Returns 0 when the packet decodes and follows the previous one with a valid checksum, 1
        /// when it decodes but packets were lost or the checksum failed, and 2 when
        /// ConvertBytesData rejects the bytes. Sens and the loss counters change only when the
        /// packet decodes.
        /// </summary>
        public int ParseBytes(byte[] bytemsg, int length) 
        {
            SensorVal rawSens = ConvertBytesData(bytemsg, length);

            if (rawSens != null)
            {
                Sens = rawSens; // ConvertBytesData()でセンサデータが置換えられているかもしれないので、再登録。

                // In 32-bit format each raw value carries 16 extra low-order bits. Dividing by
                // 2^16 here lets the same per-LSB scale factors serve both formats.
                double division = 1d;
                if (ProductInfo.IsFormat32bit)
                {
                    division = _division;
                }
                int multipler = 1;
                if (ProductInfo.IsFormat32bit)
                {
                    multipler = (int)Math.Pow(2, 16);
                }
                double divisionE = 1d;
                if (ProductInfo.IsFormat32bitEuler)
                {
                    divisionE = _division;
                }

                // The 25 °C reference is scaled by 2^16 to line up with 32-bit raw values. In
                // 16-bit mode, a raw value equal to _sfTemp25 gives exactly 25 °C.
                Sens.TempDegreeC = (Sens.TempDec - _sfTemp25 * multipler) * _sfTemp * division + 25;
                Sens.TempDegreeF = 1.8 * Sens.TempDegreeC + 32;
                // Degrees per second by default. With a scale factor of 0.02, a raw 500 in 16-bit
                // mode gives 10.
                Sens.GXDps = (Sens.GXDec) * _sfGyro * division;
                Sens.GYDps = (Sens.GYDec) * _sfGyro * division;
                Sens.GZDps = (Sens.GZDec) * _sfGyro * division;
                // The field names stay in dps even when the value is converted to rad/s here,
                // using 2π / 360 per degree.
                if (IniCtrl._sectDisplay.UnitGyro == "rad/s")
                {
                    double d2r = (2 * Math.PI) / 360;
                    Sens.GXDps *= d2r;
                    Sens.GYDps *= d2r;
                    Sens.GZDps *= d2r;
                }

                // Milli-g by default. The m/s2 option multiplies by 9.80665 / 1000, so 1000 mG
                // becomes 9.80665.
                Sens.AXmg = (Sens.AXDec) * _sfAccl * division;
                Sens.AYmg = (Sens.AYDec) * _sfAccl * division;
                Sens.AZmg = (Sens.AZDec) * _sfAccl * division;
                if (IniCtrl._sectDisplay.UnitAccl == "m/s2")
                {
                    double g2ms = 9.80665 / 1000;
                    Sens.AXmg *= g2ms;
                    Sens.AYmg *= g2ms;
                    Sens.AZmg *= g2ms;
                }
                // Computed after any unit change, so it is in the same unit as the three axes.
                Sens.ATotal = Math.Sqrt(Math.Pow(Sens.AXmg, 2) + Math.Pow(Sens.AYmg, 2) + Math.Pow(Sens.AZmg, 2));

                if (ProductInfo.IsEuler)
                {
                    if (ProductInfo.IsAngleOutput)
                    {
                        // Angle values use a 2^-29 scale, so a raw 2^29 is 1 radian. With "deg"
                        // selected it becomes about 57.2958.
                        divisionE = 1d / Math.Pow(2, 29);
                        Sens.RollValue = Sens.RollDec * divisionE;
                        Sens.PitchValue = Sens.PitchDec * divisionE;
                        Sens.YawValue = Sens.YawDec * divisionE;
                        if (IniCtrl._sectDisplay.UnitEuler == "deg")
                        {
                            double r2d = 180 / Math.PI;
                            Sens.RollValue *= r2d;
                            Sens.PitchValue *= r2d;
                            Sens.YawValue *= r2d;
                        }
                    }
                    if (ProductInfo.IsQuaternionOutput)
                    {
                        // Quaternion components use a 2^-30 scale, so a raw 2^30 is 1.0.
                        // ByteToNumberEuler shifts 16-bit values into the upper half, so one scale
                        // fits both formats.
                        divisionE = 1d / Math.Pow(2, 30);
                        Sens.Quaternion0Value = Sens.Quaternion0Dec * divisionE;
                        Sens.Quaternion1Value = Sens.Quaternion1Dec * divisionE;
                        Sens.Quaternion2Value = Sens.Quaternion2Dec * divisionE;
                        Sens.Quaternion3Value = Sens.Quaternion3Dec * divisionE;
                    }
                }

                // Counts how many _deltaCount steps the 16-bit device counter has moved, including
                // wrap past 65535. A repeated nonzero count goes to the wrap branch and counts as
                // 65536 ticks.
                int lostCount = 0;
                if (Sens.SamplingCount == 0)
                {
                    // A count of 0 is taken as wrapping exactly to zero. With prev 65531 and delta
                    // 5, the result is 5 / 5 = 1.
                    lostCount = (0x10000 - _prevSamplingCount) / _deltaCount;
                }
                else if (Sens.SamplingCount > _prevSamplingCount)
                {
                    lostCount = ((Sens.SamplingCount - _prevSamplingCount) / _deltaCount);
                }
                else
                {
                    // Wrap case. With prev 65530, current 3 and delta 5: (3 + 6) / 5 = 1.
                    lostCount = (Sens.SamplingCount + (0x10000 - _prevSamplingCount)) / _deltaCount;
                }
                // Updated before the ResetCount return, so loss measuring resumes from this packet
                // whichever branch follows.
                _prevSamplingCount = Sens.SamplingCount;

                // In this mode the packet counts as good even if the checksum differs.
                if (IniCtrl._sectImuConfig.ResetCount == "ResetCount")
                {
                    return 0; // 0カウントリセットファームはパケットロス判定なし
                }
                else
                {
                    // Exactly one step means no packet was lost, and only then is the checksum
                    // compared.
                    if (lostCount == 1)
                    {
                        if (Sens.CheckSum != Sens.CalculateCheckSum)
                        {
                            return 1; // checksum error
                        }
                        else
                        {
                            return 0; // success
                        }
                    }
                }

                // A jump of 3 steps leaves 2 missing packets. A jump smaller than one step gives
                // 0, and the clamp keeps it at 0.
                LostDataCounter = lostCount - 1;
                if (LostDataCounter < 0)
                {
                    LostDataCounter = 0;
                }

                return 1; // not success
            }
            else
            {
                return 2; // failed to convert
            }
        }

        /// <summary>
        /// Adds big-endian 16-bit words with ushort wraparound. For example, 01 02 03 04 gives
        /// 0x0102 + 0x0304 = 0x0406. length must be even and at least 2, because each step reads
        /// index + 1.
        /// </summary>
        [CLSCompliant(false)]
        public ushort CalculateChecksum(byte[] data, int length)
        {
            ushort ret = (ushort)((data[0] << 8) + data[1]);
            for (int index = 2; index < length; index += 2)
            {
                ret += (ushort)((data[index] << 8) + data[index + 1]);
            }
            return ret;
        }

        /// <summary>
        /// Returns null unless the first byte equals BurstAddr, the last is 0x0D and length equals
        /// ImuCommon.SensByteNum. Fields are read in the fixed order the burst uses for the current
        /// product settings.
        /// </summary>
        public SensorVal ConvertBytesData(byte[] data, int length)      // 受信データを数値に変換したり、センサの値に置換えるファーム向けの特殊処理
        {
            int getIndex = 0;
            SensorVal sens = null;
            // getIndex advances past the address byte here. Every later read moves it forward, so
            // the field order below must match the packet layout.
            if (data[getIndex++] == BurstAddr  && data[length-1]== 0x0D && length == ImuCommon.SensByteNum)
            {
                sens = new SensorVal();

                // Only these two product IDs carry two flag bytes before temperature, and two GPIO
                // bytes after the accelerometer.
                if (ProductInfo.ID == ImuProductID.ID_H4480BB_0806 || ProductInfo.ID == ImuProductID.ID_V340PDD_0806)
                {
                    sens.NDFlagH = data[getIndex++];
                    sens.NDFlagL = data[getIndex++];
                }
                // Temperature gets no offset; gyro and accelerometer get their calibration offsets
                // from IniCtrl.
                sens.TempDec = ByteToNumber(data, ref getIndex, 0);
                sens.GXDec = ByteToNumber(data, ref getIndex, _offsetGx);
                sens.GYDec = ByteToNumber(data, ref getIndex, _offsetGy);
                sens.GZDec = ByteToNumber(data, ref getIndex, _offsetGz);
                sens.AXDec = ByteToNumber(data, ref getIndex, _offsetAx);
                sens.AYDec = ByteToNumber(data, ref getIndex, _offsetAy);
                sens.AZDec = ByteToNumber(data, ref getIndex, _offsetAz);
                if (ProductInfo.ID == ImuProductID.ID_H4480BB_0806 || ProductInfo.ID == ImuProductID.ID_V340PDD_0806)
                {
                    sens.GpioLevel = data[getIndex++];
                    sens.GpioInout = data[getIndex++];
                }
                // Quaternions are read before angles here, while log rows and headers list angles
                // first.
                if (ProductInfo.IsEuler)
                {
                    if (ProductInfo.IsQuaternionOutput)
                    {
                        sens.Quaternion0Dec = ByteToNumberEuler(data, ref getIndex);
                        sens.Quaternion1Dec = ByteToNumberEuler(data, ref getIndex);
                        sens.Quaternion2Dec = ByteToNumberEuler(data, ref getIndex);
                        sens.Quaternion3Dec = ByteToNumberEuler(data, ref getIndex);
                    }
                    if (ProductInfo.IsAngleOutput)
                    {
                        sens.RollDec = ByteToNumberEuler(data, ref getIndex);
                        sens.PitchDec = ByteToNumberEuler(data, ref getIndex);
                        sens.YawDec = ByteToNumberEuler(data, ref getIndex);
                    }
                }
                // C# evaluates operands left to right, so the first byte is the high byte.
                sens.SamplingCount = (ushort)((data[getIndex++] << 8) + data[getIndex++]);

                if (IniCtrl._sectLog.CheckSum == LogEnableDisableType.TypeEnable)
                {
                    if (ProductInfo.ID != ImuProductID.ID_H4480BB_0806 && ProductInfo.ID != ImuProductID.ID_V340PDD_0806)
                    {
                        sens.CheckSum = (ushort)((data[getIndex++] << 8) + data[getIndex++]);
                        // Checksum covers everything between the address byte and the checksum
                        // itself. Skipping one byte and taking length - 4 leaves out the address,
                        // the two checksum bytes and the trailing 0x0D.
                        sens.CalculateCheckSum = CalculateChecksum(data.Skip(1).Take(length - 4).ToArray(), length - 4);
                    }
                }
            }
            return sens;
        }

        /// <summary>
        /// Reads a big-endian signed value of 4 or 2 bytes, depending on the format, and adds
        /// offset. It advances index by the number of bytes read.
        /// </summary>
        private int ByteToNumber(byte[] value, ref int index, int offset)
        {
            int number;
            if (ProductInfo.IsFormat32bit)
            {
                // The offset is added to the full 32-bit value, so it acts in the low 16 bits
                // (1/65536 of a 16-bit LSB).
                number = ((value[index++] << 24) | (value[index++] << 16) | (value[index++] << 8) | (value[index++])) + offset;
            }
            else
            {
                // The sum is cast to Int16 after the offset is added, so it is sign-extended and
                // wraps within 16 bits. FE FF with offset 0 becomes 65279, which is -257. 0x7FFF
                // plus offset 1 becomes -32768.
                number = (Int16)((value[index++] << 8) + value[index++] + offset);    //2の補数で符号を加える
            }
            return number;
        }

        /// <summary>
        /// Always returns a value on the 32-bit scale that ParseBytes expects.
        /// </summary>
        private int ByteToNumberEuler(byte[] value, ref int index)
        {
            int number = 0;
            if (ProductInfo.IsFormat32bitEuler)
            {
                number = ((value[index++] << 24) | (value[index++] << 16) | (value[index++] << 8) | (value[index++]));
            }
            else
            {
                // A 16-bit value moves into the upper half and keeps its sign through int
                // overflow: 0xFFFF becomes 0xFFFF0000, which is -65536.
                number = ((value[index++] << 8) + value[index++]) << 16;
            }
            return number;
        }

        /// <summary>
        /// Builds one log row from Sens in the column order that GetLogHeader gives for the same
        /// settings, joined with Kugiri. The temp array limits a row to ImuCommon.SensByteNum
        /// columns.
        /// </summary>
        public string JoinStrings(LogUnitType unit)
        {
            int index = 0;
            string[] temp = new string[ImuCommon.SensByteNum];

            // Counters advance before they are printed; see the Interval setter for why the time
            // starts at zero.
            _intervalCounter += _interval;
            _samplingCounter++;
            temp[index++] = string.Format(_cult, "{0:D}", _samplingCounter);
            temp[index++] = string.Format(_cult, "{0:F4}", _intervalCounter / MAX_SPS);

            // Digit rows write raw integers, with temperature last. Scale rows write converted
            // values plus ATotal and both temperature units.
            if (unit == LogUnitType.Digit)
            {
                temp[index++] = string.Format(_cult, "{0:D}", Sens.GXDec);
                temp[index++] = string.Format(_cult, "{0:D}", Sens.GYDec);
                temp[index++] = string.Format(_cult, "{0:D}", Sens.GZDec);
                temp[index++] = string.Format(_cult, "{0:D}", Sens.AXDec);
                temp[index++] = string.Format(_cult, "{0:D}", Sens.AYDec);
                temp[index++] = string.Format(_cult, "{0:D}", Sens.AZDec);
                temp[index++] = string.Format(_cult, "{0:D}", Sens.TempDec);
            }
            else  // LogUnitType.Scale
            {
                // 32-bit data has 16 more bits of resolution, so it gets more decimal places.
                string format = "{0:F4}";
                if (ProductInfo.IsFormat32bit)
                {
                    format = "{0:F12}";
                }
                temp[index++] = string.Format(_cult, format, Sens.GXDps);
                temp[index++] = string.Format(_cult, format, Sens.GYDps);
                temp[index++] = string.Format(_cult, format, Sens.GZDps);
                temp[index++] = string.Format(_cult, format, Sens.AXmg);
                temp[index++] = string.Format(_cult, format, Sens.AYmg);
                temp[index++] = string.Format(_cult, format, Sens.AZmg);
                temp[index++] = string.Format(_cult, format, Sens.ATotal);
                temp[index++] = string.Format(_cult, format, Sens.TempDegreeC);
                temp[index++] = string.Format(_cult, format, Sens.TempDegreeF);
            }

            if (ProductInfo.IsEuler)
            {
                if (ProductInfo.IsAngleOutput)
                {
                    if (unit == LogUnitType.Digit)
                    {
                        if (ProductInfo.IsFormat32bitEuler)
                        {
                            temp[index++] = string.Format(_cult, "{0:D}", Sens.RollDec);
                            temp[index++] = string.Format(_cult, "{0:D}", Sens.PitchDec);
                            temp[index++] = string.Format(_cult, "{0:D}", Sens.YawDec);
                        }
                        else
                        {
                            // Shifting the stored 32-bit value back down gives the original 16-bit
                            // raw reading for Digit rows.
                            temp[index++] = string.Format(_cult, "{0:D}", (Int16)(Sens.RollDec >> 16));       
                            temp[index++] = string.Format(_cult, "{0:D}", (Int16)(Sens.PitchDec >> 16));      
                            temp[index++] = string.Format(_cult, "{0:D}", (Int16)(Sens.YawDec >> 16));        
                        }
                    }
                    else // LogUnitType.Scale
                    {
                        string format = "{0:F4}";
                        if (ProductInfo.IsFormat32bitEuler)
                        {
                            format = "{0:F12}";
                        }
                        temp[index++] = string.Format(_cult, format, Sens.RollValue);
                        temp[index++] = string.Format(_cult, format, Sens.PitchValue);
                        temp[index++] = string.Format(_cult, format, Sens.YawValue);
                    }
                }
                if (ProductInfo.IsQuaternionOutput)
                {
                    if (unit == LogUnitType.Digit)
                    {
                        if (ProductInfo.IsFormat32bitEuler)
                        {
                            temp[index++] = string.Format(_cult, "{0:D}", Sens.Quaternion0Dec);
                            temp[index++] = string.Format(_cult, "{0:D}", Sens.Quaternion1Dec);
                            temp[index++] = string.Format(_cult, "{0:D}", Sens.Quaternion2Dec);
                            temp[index++] = string.Format(_cult, "{0:D}", Sens.Quaternion3Dec);
                        }
                        else
                        {
                            temp[index++] = string.Format(_cult, "{0:D}", (Int16)(Sens.Quaternion0Dec >> 16));
                            temp[index++] = string.Format(_cult, "{0:D}", (Int16)(Sens.Quaternion1Dec >> 16));
                            temp[index++] = string.Format(_cult, "{0:D}", (Int16)(Sens.Quaternion2Dec >> 16));
                            temp[index++] = string.Format(_cult, "{0:D}", (Int16)(Sens.Quaternion3Dec >> 16));
                        }
                    }
                    else // LogUnitType.Scale
                    {
                        // Quaternion values lie near the range -1 to 1, so they get more decimals
                        // than angles.
                        string format = "{0:F8}";
                        if (ProductInfo.IsFormat32bitEuler)
                        {
                            format = "{0:F12}";
                        }
                        temp[index++] = string.Format(_cult, format, Sens.Quaternion0Value);
                        temp[index++] = string.Format(_cult, format, Sens.Quaternion1Value);
                        temp[index++] = string.Format(_cult, format, Sens.Quaternion2Value);
                        temp[index++] = string.Format(_cult, format, Sens.Quaternion3Value);
                    }
                }
            }
            if (ProductInfo.ID == ImuProductID.ID_H4480BB_0806 || ProductInfo.ID == ImuProductID.ID_V340PDD_0806)
            {
                temp[index++] = string.Format(_cult, "{0:X2}{1:X2}", Sens.GpioLevel, Sens.GpioInout);
            }
            // Written without the invariant culture; integer D formatting has no decimal
            // separator, so the output is the same.
            temp[index++] = string.Format("{0:D}", Sens.SamplingCount);
            if (IniCtrl._sectLog.CheckSum == LogEnableDisableType.TypeEnable)
            {
                if (ProductInfo.ID != ImuProductID.ID_H4480BB_0806 && ProductInfo.ID != ImuProductID.ID_V340PDD_0806)
                {
                    // Hex of the received checksum, followed by OK or NG from its comparison with
                    // the computed sum.
                    temp[index++] = string.Format("{0:X4}", Sens.CheckSum);
                    temp[index++] = Sens.CheckSum != Sens.CalculateCheckSum ? "NG" : "OK";
                }
            }

            // Joins only the filled entries, so unused slots in temp add no empty columns.
            return string.Join(_kugirimoji, temp, 0, index);
        }

        /// <summary>
        /// Writes a row with the same columns as JoinStrings but NG in every data cell. It advances
        /// the row and time counters so the timeline keeps its spacing.
        /// </summary>
        public string ErrorStrings(LogUnitType unit)
        {
            int index = 0;
            string[] temp = new string[ImuCommon.SensByteNum];
            string NGStr = "NG";

            _intervalCounter += _interval;
            _samplingCounter++;
            temp[index++] = string.Format(_cult, "{0:D}", _samplingCounter);
            temp[index++] = string.Format(_cult, "{0:F4}", _intervalCounter / MAX_SPS);
            if (unit == LogUnitType.Digit)
            {
                temp[index++] = string.Format(_cult, "{0}", NGStr);
                temp[index++] = string.Format(_cult, "{0}", NGStr);
                temp[index++] = string.Format(_cult, "{0}", NGStr);
                temp[index++] = string.Format(_cult, "{0}", NGStr);
                temp[index++] = string.Format(_cult, "{0}", NGStr);
                temp[index++] = string.Format(_cult, "{0}", NGStr);
                temp[index++] = string.Format(_cult, "{0}", NGStr);
            }
            else  // LogUnitType.Scale
            {    
                temp[index++] = string.Format(_cult, "{0}", NGStr);
                temp[index++] = string.Format(_cult, "{0}", NGStr);
                temp[index++] = string.Format(_cult, "{0}", NGStr);
                temp[index++] = string.Format(_cult, "{0}", NGStr);
                temp[index++] = string.Format(_cult, "{0}", NGStr);
                temp[index++] = string.Format(_cult, "{0}", NGStr);
                temp[index++] = string.Format(_cult, "{0}", NGStr);
                temp[index++] = string.Format(_cult, "{0}", NGStr);
                temp[index++] = string.Format(_cult, "{0}", NGStr);
            }

            if (ProductInfo.IsEuler)
            {
                if (ProductInfo.IsAngleOutput)
                {
                    temp[index++] = string.Format(_cult, "{0}", NGStr);
                    temp[index++] = string.Format(_cult, "{0}", NGStr);
                    temp[index++] = string.Format(_cult, "{0}", NGStr);
                }
                if (ProductInfo.IsQuaternionOutput)
                {
                    temp[index++] = string.Format(_cult, "{0}", NGStr);
                    temp[index++] = string.Format(_cult, "{0}", NGStr);
                    temp[index++] = string.Format(_cult, "{0}", NGStr);
                    temp[index++] = string.Format(_cult, "{0}", NGStr);
                }
                // The GPIO placeholder is added in both the Euler and non-Euler branches, so these
                // two IDs get one GPIO column either way.
                if (ProductInfo.ID == ImuProductID.ID_H4480BB_0806 || ProductInfo.ID == ImuProductID.ID_V340PDD_0806)
                {
                    temp[index++] = string.Format(_cult, "{0}", NGStr);
                }
            }
            else
            {
                if (ProductInfo.ID == ImuProductID.ID_H4480BB_0806 || ProductInfo.ID == ImuProductID.ID_V340PDD_0806)
                {
                    temp[index++] = string.Format(_cult, "{0}", NGStr);
                }
            }
            temp[index++] = string.Format("{0}", NGStr);
            if (IniCtrl._sectLog.CheckSum == LogEnableDisableType.TypeEnable)
            {
                if (ProductInfo.ID != ImuProductID.ID_H4480BB_0806 && ProductInfo.ID != ImuProductID.ID_V340PDD_0806)
                {
                    temp[index++] = string.Format("{0}", NGStr);
                    temp[index++] = string.Format("{0}", NGStr);
                }
            }
            // Each filler row uses up one of the missing packets counted by ParseBytes.
            LostDataCounter--;

            return string.Join(_kugirimoji, temp, 0, index);
        }

        /// <summary>
        /// Hex dump of the first length bytes, joined by Kugiri. A buffer shorter than length gives
        /// an empty string.
        /// </summary>
        public string Byte2Strings(byte[] byteMsg, int length)
        {
            string[] temp = new string[ImuCommon.SensByteNum];
            if (byteMsg.Length < length)
            {
                return string.Empty;
            }

            for (int i = 0; i < temp.Length; i++)
            {
                temp[i] = string.Format(_cult, "{0:X2}", byteMsg[i]);
                // Stops right after writing index length - 1. For length 4, indexes 0 to 3 are
                // written and the loop breaks at i = 3.
                if (i > length - 2)
                {
                    break;
                }
            }
            return string.Join(_kugirimoji, temp, 0, length);
        }

        /// <summary>
        /// Fixed headers come back as copies so callers can fill them in without changing the
        /// templates. Data headers are built to the same width and order as JoinStrings rows;
        /// unknown types fall back to the date-time header.
        /// </summary>
        public string[] GetLogHeader(LogHeaderType type)
        {
            string[] array;
            switch (type)
            {
                case LogHeaderType.DateTime:
                    array = (string[])_logHeaderDateTime.Clone();
                    break;
                case LogHeaderType.ProdID:
                    array = (string[])_logHeaderProdId.Clone();
                    break;
                case LogHeaderType.Condition_1:
                    array = (string[])_logHeaderCondition_1.Clone();
                    break;
                case LogHeaderType.Condition_2:
                    array = (string[])_logHeaderCondition_2.Clone();
                    break;
                case LogHeaderType.Comment:
                    array = (string[])_logHeaderComment.Clone();
                    break;
                case LogHeaderType.DataDigit:
                case LogHeaderType.DataDigitA:
                    {
                        int arrayNum = _logHeaderDigit.Count();
                        if (ProductInfo.IsEuler)
                        {
                            if (ProductInfo.IsAngleOutput)
                            {
                                arrayNum += 3;
                            }
                            if (ProductInfo.IsQuaternionOutput)
                            {
                                arrayNum += 4;
                            }
                        }
                        // One column for the sample counter, plus GPIO for these two IDs. Example:
                        // non-Euler, checksum on, another ID, Digit gives 9 + 1 + 2 = 12, which
                        // matches JoinStrings' 2 + 7 + 1 + 2.
                        arrayNum += ((ProductInfo.ID == ImuProductID.ID_H4480BB_0806 || ProductInfo.ID == ImuProductID.ID_V340PDD_0806) ? 2 : 1);
                        if (IniCtrl._sectLog.CheckSum == LogEnableDisableType.TypeEnable)
                        {
                            if (ProductInfo.ID != ImuProductID.ID_H4480BB_0806 && ProductInfo.ID != ImuProductID.ID_V340PDD_0806)
                            {
                                arrayNum += 2;
                            }
                        }

                        // Same order as JoinStrings: base columns, angles, quaternions, GPIO,
                        // sample count, checksum.
                        array = new string[arrayNum];
                        int count = 0;
                        for (; count < _logHeaderDigit.Count(); count++)
                        {
                            array[count] = _logHeaderDigit[count];
                        }
                        if (ProductInfo.IsEuler)
                        {
                            if (ProductInfo.IsAngleOutput)
                            {
                                for (int i = 0; i < 3; i++)
                                {
                                    if (type == LogHeaderType.DataDigit)
                                    {
                                        array[count] = _logHeaderEulerDigit[i];
                                    }
                                    else if (type == LogHeaderType.DataDigitA)
                                    {
                                        if (ProductInfo.Mode == 0) // 増分角
                                        {
                                            array[count] = _logHeaderEulerDigitAInc[i];
                                        }
                                        else
                                        {
                                            array[count] = _logHeaderEulerDigitAEuler[i];
                                        }
                                    }
                                    count++;
                                }
                                // In mode 0 the third angle label becomes "-" for both DataDigit
                                // and DataDigitA.
                                if (ProductInfo.Mode == 0) // 増分角
                                {
                                    array[count - 1] = "-";
                                }
                            }
                            if (ProductInfo.IsQuaternionOutput)
                            {
                                for (int j = 3; j < 7; j++)
                                {
                                    array[count] = _logHeaderEulerDigit[j];
                                    count++;
                                }
                            }
                        }
                        if (ProductInfo.ID == ImuProductID.ID_H4480BB_0806 || ProductInfo.ID == ImuProductID.ID_V340PDD_0806)
                        {
                            array[count++] = _logHeaderAdditions[0];
                        }
                        array[count++] = _logHeaderAdditions[1];
                        if (IniCtrl._sectLog.CheckSum == LogEnableDisableType.TypeEnable)
                        {
                            if (ProductInfo.ID != ImuProductID.ID_H4480BB_0806 && ProductInfo.ID != ImuProductID.ID_V340PDD_0806)
                            {
                                array[count++] = _logHeaderAdditions[2];
                                array[count++] = _logHeaderAdditions[3];
                            }
                        }
                        break;
                    }
                // Same construction as the Digit case over the 11 scaled labels. Example:
                // non-Euler, checksum on, another ID gives 11 + 1 + 2 = 14, which matches
                // JoinStrings' 2 + 9 + 1 + 2.
                case LogHeaderType.DataScale:
                case LogHeaderType.DataScaleA:
                    {
                        int arrayNum = _logHeaderScale.Count();
                        if (ProductInfo.IsEuler)
                        {
                            if (ProductInfo.IsAngleOutput)
                            {
                                arrayNum += 3;
                            }
                            if (ProductInfo.IsQuaternionOutput)
                            {
                                arrayNum += 4;
                            }
                        }
                        arrayNum += ((ProductInfo.ID == ImuProductID.ID_H4480BB_0806 || ProductInfo.ID == ImuProductID.ID_V340PDD_0806) ? 2 : 1);
                        if (IniCtrl._sectLog.CheckSum == LogEnableDisableType.TypeEnable)
                        {
                            if (ProductInfo.ID != ImuProductID.ID_H4480BB_0806 && ProductInfo.ID != ImuProductID.ID_V340PDD_0806)
                            {
                                arrayNum += 2;
                            }
                        }

                        array = new string[arrayNum];
                        int count = 0;
                        for (; count < _logHeaderScale.Count(); count++)
                        {
                            array[count] = _logHeaderScale[count];
                        }
                        if (ProductInfo.IsEuler)
                        {
                            if (ProductInfo.IsAngleOutput)
                            {
                                for (int i = 0; i < 3; i++)
                                {
                                    if (type == LogHeaderType.DataScale)
                                    {
                                        array[count] = _logHeaderEulerScale[i];
                                    }
                                    else if (type == LogHeaderType.DataScaleA)
                                    {
                                        if (ProductInfo.Mode == 0) // 増分角
                                        {
                                            array[count] = _logHeaderEulerScaleAInc[i];
                                        }
                                        else
                                        {
                                            array[count] = _logHeaderEulerScaleAEuler[i];
                                        }
                                    }
                                    count++;
                                }
                                if (ProductInfo.Mode == 0) // 増分角
                                {
                                    array[count - 1] = "-";
                                }
                            }
                            if (ProductInfo.IsQuaternionOutput)
                            {
                                for (int j = 3; j < 7; j++)
                                {
                                    array[count] = _logHeaderEulerScale[j];
                                    count++;
                                }
                            }
                        }
                        if (ProductInfo.ID == ImuProductID.ID_H4480BB_0806 || ProductInfo.ID == ImuProductID.ID_V340PDD_0806)
                        {
                            array[count++] = _logHeaderAdditions[0];
                        }
                        array[count++] = _logHeaderAdditions[1];
                        if (IniCtrl._sectLog.CheckSum == LogEnableDisableType.TypeEnable)
                        {
                            if (ProductInfo.ID != ImuProductID.ID_H4480BB_0806 && ProductInfo.ID != ImuProductID.ID_V340PDD_0806)
                            {
                                array[count++] = _logHeaderAdditions[2];
                                array[count++] = _logHeaderAdditions[3];
                            }
                        }
                        break;
                    }
                // Any other header type returns a copy of the date-time header.
                default:
                    array = (string[])_logHeaderDateTime.Clone();
                    break;
            }
            return array;
        }
    }
}
