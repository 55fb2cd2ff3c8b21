/*
 * Drives Parser with packets built byte by byte and checks the decoded values, the CSV columns,
 * and the error results. Setup resets the static settings, sets a product and scale factors, and
 * runs Init. Packet builds a burst packet in the layout ImuCommon.SensByteNum counts, and Fields
 * appends a sample counter to the fixed Sensor words. ParseBytes returns 0 for a good packet and 1
 * for a checksum mismatch or a counter gap. It returns 2 for a frame that fails the address,
 * length or end-byte check. All settings are static, so each test calls Setup before changing any
 * of them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace ImuLib.Tests
{
    public class ParserTests
    {
        /// <summary>
        /// Settings as a caller holds them: a G365PDF0 with the checksum on and example scale
        /// factors. Output at 1000 sps from the 2000 sps base makes the counter step by 2.
        /// </summary>
        internal static Parser Setup(ImuProductID id = ImuProductID.ID_G365PDF0)
        {
            // Called only for its effect on the static settings, which every test relies on
            // starting from defaults; the object itself is dropped.
            new IniCtrl();
            ProductInfo.ID = id;
            ProductInfo.Version = 1;
            IniCtrl._sectionModel.Gyro_SF = 0.02;
            IniCtrl._sectionModel.Accl_SF = 0.5;
            IniCtrl._sectionModel.Temp_SF = -0.004;
            IniCtrl._sectionModel.Temp25 = 2000;
            IniCtrl._sectLog.CheckSum = LogEnableDisableType.TypeEnable;
            Parser parser = new Parser();
            parser.BurstAddr = 0x80;
            // Init fixes the counter step from the rate, the product, the version and the
            // settings, as InitSetsTheCounterStep checks.
            parser.Init(1000);
            return parser;
        }

        /// <summary>
        /// 0x80, the fields given in hex, the 16-bit sum of their words when sum is set, 0x0D.
        /// </summary>
        internal static byte[] Packet(string fields, bool sum = true)
        {
            // The fields must give an even number of bytes, since the sum reads them in pairs and
            // an odd count would index past the end.
            byte[] data = Convert.FromHexString(fields.Replace(" ", ""));
            List<byte> packet = new List<byte> { 0x80 };
            packet.AddRange(data);
            if (sum)
            {
                // The sum is kept as an int and cut to its low 16 bits by the two byte casts. For
                // Fields(2) the words add to 0x110FA, so the checksum bytes are 10 FA. The packet
                // is then 20 bytes: address, 16 data bytes, 2 sum bytes and 0x0D.
                int words = 0;
                for (int i = 0; i < data.Length; i += 2)
                {
                    words += data[i] << 8 | data[i + 1];
                }
                packet.Add((byte)(words >> 8));
                packet.Add((byte)words);
            }
            packet.Add(0x0D);
            return packet.ToArray();
        }

        // Temperature 2100, gyro 90, -50, 0, accel 200, 0, 2004.
        const string Sensor = "0834 005A FFCE 0000 00C8 0000 07D4 ";

        /// <summary>
        /// The counter as four hex digits, e.g. 2 gives 0002; it is the last word before the
        /// checksum.
        /// </summary>
        static string Fields(int counter)
        {
            return Sensor + counter.ToString("X4");
        }

        static int Parse(Parser parser, byte[] packet)
        {
            return parser.ParseBytes(packet, packet.Length);
        }

        [Fact]
        public void Packet16BitGivesScaledValuesWithOffsetsAndUnits()
        {
            Parser parser = Setup();
            // Offsets add to the raw values: GyroX 90 + 10 = 100 and AcclZ 2004 - 4 = 2000.
            IniCtrl._sectOffset.GyroX = 10;
            IniCtrl._sectOffset.AcclZ = -4;
            parser.Init(1000);

            Assert.Equal(0, Parse(parser, Packet(Fields(2))));
            // Worked values: 100 x 0.02 = 2.0 deg/s, -50 x 0.02 = -1.0, 200 x 0.5 = 100 mg and
            // 2000 x 0.5 = 1000 mg. Temperature is (2100 - 2000) x -0.004 + 25 = 24.6 C, and 24.6
            // x 1.8 + 32 = 76.28 F.
            Assert.Equal(100, parser.Sens.GXDec);
            Assert.Equal(2.0, parser.Sens.GXDps, 9);
            Assert.Equal(-1.0, parser.Sens.GYDps, 9);
            Assert.Equal(100.0, parser.Sens.AXmg, 9);
            Assert.Equal(1000.0, parser.Sens.AZmg, 9);
            Assert.Equal(Math.Sqrt(100.0 * 100 + 1000.0 * 1000), parser.Sens.ATotal, 9);
            Assert.Equal(24.6, parser.Sens.TempDegreeC, 9);
            Assert.Equal(76.28, parser.Sens.TempDegreeF, 9);

            // Display units take effect at parse time without another Init: 2 deg/s becomes 2
            // pi/180 rad/s and 1000 mg becomes 9.80665 m/s2. The counter moves on to 4 to stay one
            // step ahead.
            IniCtrl._sectDisplay.UnitGyro = "rad/s";
            IniCtrl._sectDisplay.UnitAccl = "m/s2";
            Assert.Equal(0, Parse(parser, Packet(Fields(4))));
            Assert.Equal(2.0 * Math.PI / 180, parser.Sens.GXDps, 9);
            Assert.Equal(9.80665, parser.Sens.AZmg, 9);
        }

        [Fact]
        public void Packet32BitIsScaledDownBy2To16()
        {
            Parser parser = Setup();
            IniCtrl._sectLog.DataFormat = LogDataFormat.Format32Bit;
            parser.Init(1000);

            // 32-bit fields turn 14 data bytes into 28, so the length is 1 + 28 + 2 counter + 2
            // sum + 1 = 34.
            Assert.Equal(34, ImuCommon.SensByteNum);
            // Each 32-bit word is the 16-bit value times 65536 plus a fraction. 0x00648000 is
            // 100.5, giving 2.01 deg/s; 0xFFFF0000 is -1, giving -0.02; 0x07D00000 is 2000, giving
            // 1000 mg; 0x08340000 is 2100, giving 24.6 C.
            Assert.Equal(0, Parse(parser, Packet("08340000 00648000 FFFF0000 00000000 00000000 00000000 07D00000 0002")));
            Assert.Equal(2.01, parser.Sens.GXDps, 9);
            Assert.Equal(-0.02, parser.Sens.GYDps, 9);
            Assert.Equal(1000.0, parser.Sens.AZmg, 9);
            Assert.Equal(24.6, parser.Sens.TempDegreeC, 9);
        }

        /// <summary>
        /// Turns on both conditions ProductInfo.IsEuler checks, plus angle and quaternion output.
        /// Each packet then carries four quaternion words followed by three angle words.
        /// </summary>
        static void AttitudeOn(LogDataFormat format, LogEulerOutputModeType mode)
        {
            IniCtrl._sectionModel.Euler = LogEnableDisableType.TypeEnable;
            IniCtrl._sectEuler.Enable = LogEnableDisableType.TypeEnable;
            IniCtrl._sectEuler.Angle = LogEnableDisableType.TypeEnable;
            IniCtrl._sectEuler.Quaternion = LogEnableDisableType.TypeEnable;
            IniCtrl._sectEuler.DataFormat = format;
            IniCtrl._sectEuler.Mode = mode;
        }

        // Quaternions 1, -1, 0.5, 0 and angles 0.5, -0.5, 0.25 rad, in 16 or 32 bits.
        [Theory]
        [InlineData(LogDataFormat.Format16Bit, "4000 C000 2000 0000 1000 F000 0800")]
        [InlineData(LogDataFormat.Format32Bit, "40000000 C0000000 20000000 00000000 10000000 F0000000 08000000")]
        public void AttitudeGivesQuaternionsAndAngles(LogDataFormat format, string attitude)
        {
            Parser parser = Setup();
            AttitudeOn(format, LogEulerOutputModeType.ModeEulerAngle);

            // Quaternions use 2^14 in 16 bits and 2^30 in 32 bits, so 0x4000 and 0x40000000 are
            // 1.0. Angles use 2^13 and 2^29, so 0x1000 is 0.5 rad, shown by default as 0.5 x
            // 180/pi degrees.
            Assert.Equal(0, Parse(parser, Packet(Sensor + attitude + " 0002")));
            Assert.Equal(1.0, parser.Sens.Quaternion0Value, 9);
            Assert.Equal(-1.0, parser.Sens.Quaternion1Value, 9);
            Assert.Equal(0.5, parser.Sens.Quaternion2Value, 9);
            Assert.Equal(0.0, parser.Sens.Quaternion3Value, 9);
            Assert.Equal(0.5 * 180 / Math.PI, parser.Sens.RollValue, 9);
            Assert.Equal(-0.5 * 180 / Math.PI, parser.Sens.PitchValue, 9);

            // With UnitEuler set to rad, the yaw word 0x0800 reads as 0.25 directly.
            IniCtrl._sectDisplay.UnitEuler = "rad";
            Assert.Equal(0, Parse(parser, Packet(Sensor + attitude + " 0004")));
            Assert.Equal(0.25, parser.Sens.YawValue, 9);
        }

        [Theory]
        [InlineData(ImuProductID.ID_G365PDF0, false, LogEulerOutputModeType.ModeEulerAngle, LogUnitType.Digit)]
        [InlineData(ImuProductID.ID_G365PDF0, true, LogEulerOutputModeType.ModeAbsoluteInclinometer, LogUnitType.Scale)]
        [InlineData(ImuProductID.ID_G365PDF0, true, LogEulerOutputModeType.ModeEulerAngle, LogUnitType.Digit)]
        [InlineData(ImuProductID.ID_V340PDD_0806, false, LogEulerOutputModeType.ModeEulerAngle, LogUnitType.Scale)]
        [InlineData(ImuProductID.ID_H4480BB_0806, true, LogEulerOutputModeType.ModeAbsoluteInclinometer, LogUnitType.Digit)]
        public void HeaderNamesTheColumnsOfEachRow(ImuProductID id, bool attitude, LogEulerOutputModeType mode, LogUnitType unit)
        {
            Parser parser = Setup(id);
            // Every product here except G365PDF0 has GPIO. Its packet carries a flag word before
            // the sensor fields and a GPIO word after them, with no checksum, as SensByteNum
            // counts.
            bool gpio = id != ImuProductID.ID_G365PDF0;
            if (attitude)
            {
                AttitudeOn(LogDataFormat.Format16Bit, mode);
            }
            string fields = (gpio ? "0000 " : "") + Sensor + (gpio ? "ABCD " : "")
                + (attitude ? "4000 4000 4000 4000 1000 1000 1000 " : "") + "0002";
            Assert.Equal(0, Parse(parser, Packet(fields, !gpio)));

            string[] header = parser.GetLogHeader(unit == LogUnitType.Digit ? LogHeaderType.DataDigitA : LogHeaderType.DataScaleA);
            string[] row = parser.JoinStrings(unit).Split(',');
            // Data rows, both header variants and error rows must share one column count, so the
            // log stays aligned when lost samples are filled in.
            Assert.Equal(header.Length, row.Length);
            Assert.Equal(header.Length, parser.GetLogHeader(unit == LogUnitType.Digit ? LogHeaderType.DataDigit : LogHeaderType.DataScale).Length);
            Assert.Equal(header.Length, parser.ErrorStrings(unit).Split(',').Length);
            // Gx is 90 digits, or 90 x 0.02 = 1.8 printed with four decimals.
            Assert.Equal(unit == LogUnitType.Digit ? "90" : "1.8000", row[Array.IndexOf(header, unit == LogUnitType.Digit ? "Gx[dec]" : "Gx")]);
            Assert.Equal("2", row[Array.IndexOf(header, "SamplingCount")]);
            // Checksum columns appear only without GPIO; CheckResult is the last column and reads
            // OK for a matching sum.
            Assert.Equal(gpio ? 0 : 2, header.Count(h => h == "CheckSum" || h == "CheckResult"));
            if (!gpio)
            {
                Assert.Equal("CheckResult", header[header.Length - 1]);
                Assert.Equal("OK", row[row.Length - 1]);
            }
            if (gpio)
            {
                Assert.Equal("ABCD", row[Array.IndexOf(header, "GPIO[hex]")]);
            }
            else
            {
                Assert.DoesNotContain("GPIO[hex]", header);
            }
            if (attitude)
            {
                // Angle column names depend on the mode. For mode 0 the first is Ang1(X) and the
                // header two columns after it is '-'; otherwise it is Ang1(Roll). The angle 0x1000
                // is 4096 digits or 0.5 rad = 28.6479 degrees, and quaternion 0x4000 is 16384 or 1
                // with eight decimals.
                int angle = Array.IndexOf(header, mode == 0 ? (unit == LogUnitType.Digit ? "Ang1(X)[dec]" : "Ang1(X)") : (unit == LogUnitType.Digit ? "Ang1(Roll)[dec]" : "Ang1(Roll)"));
                Assert.Equal(unit == LogUnitType.Digit ? "4096" : "28.6479", row[angle]);
                Assert.Equal(mode == 0, header[angle + 2] == "-");
                Assert.Equal(unit == LogUnitType.Digit ? "16384" : "1.00000000", row[Array.IndexOf(header, "QTN-0")]);
            }
        }

        [Fact]
        public void ChecksumMismatchAndCounterGapReturnOne()
        {
            Parser parser = Setup();
            byte[] bad = Packet(Fields(2));
            // Flips the low bit of the checksum's low byte.
            bad[bad.Length - 2] ^= 1;
            Assert.Equal(1, Parse(parser, bad));
            string first = parser.JoinStrings(LogUnitType.Digit);
            // The row is still produced: 1 in the first column, time 0.0000, and NG in the check
            // column.
            Assert.StartsWith("1,0.0000,", first);
            Assert.EndsWith(",NG", first);

            // Counter 2 to 8 at a step of 2: two packets lost.
            Assert.Equal(1, Parse(parser, Packet(Fields(8))));
            Assert.Equal(2, parser.LostDataCounter);
            for (int i = 0; i < 2; i++)
            {
                // Each ErrorStrings call gives one row for a missing sample, numbered 2 and 3 at
                // 0.0010 and 0.0020 s, with NG in all 12 data columns. Each call also lowers
                // LostDataCounter by one.
                string[] row = parser.ErrorStrings(LogUnitType.Scale).Split(',');
                Assert.Equal(14, row.Length);
                Assert.Equal(new[] { $"{i + 2}", $"0.00{i + 1}0" }, row.Take(2));
                Assert.All(row.Skip(2), cell => Assert.Equal("NG", cell));
            }
            Assert.Equal(0, parser.LostDataCounter);
            // The step check resumes from 8, so counter 10 is clean.
            Assert.Equal(0, Parse(parser, Packet(Fields(10))));
        }

        [Fact]
        public void ResetCountFirmwareSkipsTheLossCheck()
        {
            Parser parser = Setup();
            // With this setting the loss check is off, so a jump from 2 to 40 returns 0 and counts
            // nothing lost.
            IniCtrl._sectImuConfig.ResetCount = "ResetCount";
            Assert.Equal(0, Parse(parser, Packet(Fields(2))));
            Assert.Equal(0, Parse(parser, Packet(Fields(40))));
            Assert.Equal(0, parser.LostDataCounter);
        }

        [Fact]
        public void FrameCheckFailuresReturnTwoAndDumpTheBytes()
        {
            Parser parser = Setup();
            Assert.Equal(0, Parse(parser, Packet(Fields(2))));
            // Each packet breaks one check: a wrong first byte, a closing byte other than 0x0D, or
            // one data byte removed, leaving 19 bytes.
            byte[] address = Packet(Fields(4));
            address[0] = 0x81;
            byte[] last = Packet(Fields(4));
            last[last.Length - 1] = 0x0A;
            byte[] shortPacket = Packet(Fields(4)).Where((b, i) => i != 3).ToArray();

            foreach (byte[] bad in new[] { address, last, shortPacket })
            {
                Assert.Equal(2, Parse(parser, bad));
                // A rejected frame leaves the last decoded sample in place, so SamplingCount stays
                // 2. Byte2Strings dumps the frame as comma-separated uppercase hex.
                Assert.Equal(2, parser.Sens.SamplingCount);
                Assert.Equal(string.Join(",", bad.Select(b => b.ToString("X2"))), parser.Byte2Strings(bad, bad.Length));
            }
        }

        // A packet ten steps on from the start must count nine lost packets.
        [Theory]
        [InlineData(ImuProductID.ID_G370PDF0, 2, 1000f, 0, 2)]
        [InlineData(ImuProductID.ID_G370PDF0, 3, 1000f, 0, 1)]
        [InlineData(ImuProductID.ID_G370PDF0, 3, 400f, 0, 5)]
        [InlineData(ImuProductID.ID_G370PDS0, 3, 250f, 0, 4)]
        [InlineData(ImuProductID.ID_G370PDC0, 1, 80f, 0, 25)]
        [InlineData(ImuProductID.ID_G370PDC0, 1, 500f, 0, 2)]
        [InlineData(ImuProductID.ID_G365PDF0, 1, 1000f, 1, 4)]
        [InlineData(ImuProductID.ID_G365PDF0, 1, 1000f, 3, 2)]
        [InlineData(ImuProductID.ID_G365PDF0, 1, 1000f, 7, 1)]
        [InlineData(ImuProductID.ID_G365PDF0, 1, 1000f, 0, 2)]
        public void InitSetsTheCounterStep(ImuProductID id, int version, float rate, int samplingRate, int step)
        {
            Parser parser = Setup(id);
            ProductInfo.Version = version;
            IniCtrl._sectImuConfig.SamplingRate = samplingRate;
            parser.Init(rate);

            // Counting starts from 0 after Init, so a first counter of 10 x step is nine steps
            // past a missed run. For example, G370PDC0 version 1 at 80 sps steps by 25, so counter
            // 250 gives 9 lost.
            Assert.Equal(1, Parse(parser, Packet(Fields(10 * step))));
            Assert.Equal(9, parser.LostDataCounter);
        }
    }
}
