/*
 * Checks IniCtrl against ini files written by the tests. Open must read every section, accept
 * names with odd spacing and case, and keep defaults for bad values. Save followed by Open must
 * give back the same values under another culture. SetSectionModelData must pick the model section
 * from ProductInfo. All settings live in static fields of IniCtrl and ProductInfo, so each test
 * constructs IniCtrl and loads values through Open. xUnit makes a new instance for each test, and
 * the constructor and Dispose delete the ini file, so every test starts and ends without it.
 */
using System;
using System.Globalization;
using System.IO;
using Xunit;

namespace ImuLib.Tests
{
    public class IniCtrlTests : IDisposable
    {
        // IniCtrl opens name.ini in the working directory.
        const string Name = "IniCtrlTests";
        /// <summary>
        /// Resolved once, when the class is first used, so the working directory at that moment
        /// decides where the file is written.
        /// </summary>
        static readonly string FilePath = Path.Combine(Directory.GetCurrentDirectory(), Name + ".ini");

        public IniCtrlTests()
        {
            File.Delete(FilePath);
        }

        public void Dispose()
        {
            File.Delete(FilePath);
        }

        [Fact]
        public void OpenReadsEverySection()
        {
            // Section and key names may be padded with spaces and written in another case, as with
            // " [ serial2 ] " and " connect = 1 ".
            File.WriteAllText(FilePath, string.Join("\n",
                "[LOG]", "FilePath=logs/run", "Delimiter=1", "Unit=1", "Saveon=1", "Comment=first run",
                "DataFormat=1", "CountFormat=1", "CheckSum=1", "DivideSamples=5000", "Agree=1",
                "[SERIAL_CONFIG]", "ConnectNumber=2", "BaudRate=460800",
                "[SERIAL1]", "Connect=1", "Port=5",
                " [ serial2 ] ", " connect = 1 ", "Port=6",
                "[SERIAL3]", "Connect=1", "Port=7",
                "[model_37_0]", "model=G320PDG", "Gyro_SF=0.02", "Accl_SF=abc", "Temp25=40000", "Rate_Max=1000", "Attitude=1",
                "[OFFSET]", "GyroX=-3", "AcclZ=70000",
                "[SENSING]", "Register=1", "LogMode=2", "Special=3",
                "[DISPLAY]", "UnitGyro=rad/s", "UnitAccl=g", "UnitAttitude=rad"));
            IniCtrl ini = new IniCtrl();
            // Cal gets a non-default value before Open. The file has no section for it, and the
            // last assert shows Open puts it back to Def_Cal.
            IniCtrl._sectCal.Cal = 1;

            ini.Open(Name);

            SectionLog log = IniCtrl._sectLog;
            Assert.Equal("logs/run", log.FilePath);
            // The numeric codes map to enum members: Delimiter 1 is Tab, Unit 1 is Scale,
            // DataFormat 1 is 32-bit and CountFormat 1 is FormatReset. The key DivideSamples fills
            // DevideSamples.
            Assert.Equal(LogDelimiterType.Tab, log.Delimiter);
            Assert.Equal(LogUnitType.Scale, log.Unit);
            Assert.Equal(1, log.SaveOn);
            Assert.Equal("first run", log.Comment);
            Assert.Equal(LogDataFormat.Format32Bit, log.DataFormat);
            Assert.Equal(LogCountFormat.FormatReset, log.CountFormat);
            Assert.Equal(LogEnableDisableType.TypeEnable, log.CheckSum);
            Assert.Equal(5000, log.DevideSamples);
            Assert.Equal(1, log.Agree);
            Assert.Equal(460800, IniCtrl._sectSerialConfig.Baudrate);
            // With ConnectNumber=2, [SERIAL3] reads Connect as 0 despite Connect=1, while its Port
            // 7 is still read.
            Assert.Equal(new[] { 1, 1, 0 }, new[] { IniCtrl._sectSerial[0].Connect, IniCtrl._sectSerial[1].Connect, IniCtrl._sectSerial[2].Connect });
            Assert.Equal(new[] { 5, 6, 7 }, new[] { IniCtrl._sectSerial[0].Port, IniCtrl._sectSerial[1].Port, IniCtrl._sectSerial[2].Port });

            SectionModel model = IniCtrl._sectionModel;
            Assert.Equal("G320PDG", model.Model);
            Assert.Equal(0.02, model.Gyro_SF);
            // Values that cannot be parsed or are rejected keep the defaults: Accl_SF=abc and
            // Temp25=40000 give Def_Accl_SF and Def_Temp25, AcclZ=70000 gives 0, and UnitAccl=g
            // gives mG. The key Attitude sets Euler, and UnitAttitude sets UnitEuler.
            Assert.Equal(model.Def_Accl_SF, model.Accl_SF);
            Assert.Equal(model.Def_Temp25, model.Temp25);
            Assert.Equal(1000, model.Rate_Max);
            Assert.Equal(LogEnableDisableType.TypeEnable, model.Euler);

            Assert.Equal(-3, IniCtrl._sectOffset.GyroX);
            Assert.Equal(0, IniCtrl._sectOffset.AcclZ);
            Assert.Equal(new[] { 1, 2, 3 }, new[] { IniCtrl._sectSensing.Register, IniCtrl._sectSensing.LogMode, IniCtrl._sectSensing.Special });
            Assert.Equal("rad/s", IniCtrl._sectDisplay.UnitGyro);
            Assert.Equal("mG", IniCtrl._sectDisplay.UnitAccl);
            Assert.Equal("rad", IniCtrl._sectDisplay.UnitEuler);
            Assert.Equal(IniCtrl._sectCal.Def_Cal, IniCtrl._sectCal.Cal);
        }

        [Fact]
        public void SaveThenOpenGivesBackTheSameValues()
        {
            IniCtrl ini = new IniCtrl();
            // The constructor has deleted the file, so this Open runs on a missing file before the
            // values are set and saved.
            ini.Open(Name);
            // A backslashed path with a non-ASCII letter, a comment that starts with '=', and a
            // negative Temp25 must all come back unchanged.
            IniCtrl._sectLog.FilePath = "C:\\logs\\ü";
            IniCtrl._sectLog.Comment = "= a comment";
            IniCtrl._sectLog.Unit = LogUnitType.Scale;
            IniCtrl._sectLog.CheckSum = LogEnableDisableType.TypeEnable;
            IniCtrl._sectSerialConfig.ConnectNumber = 1;
            IniCtrl._sectSerialConfig.Baudrate = 921600;
            IniCtrl._sectSerial[0].Connect = 1;
            IniCtrl._sectSerial[0].Port = 9;
            IniCtrl._sectDisplay.UnitAccl = "m/s2";
            IniCtrl._sectionModel.Model = "G320PDG";
            IniCtrl._sectionModel.Gyro_SF = 0.0125;
            IniCtrl._sectionModel.Temp25 = -1234;
            IniCtrl._sectionModel.Euler = LogEnableDisableType.TypeEnable;
            ini.Save();

            // Save writes '.' decimals, which read back the same under a culture with ',' decimals.
            CultureInfo culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            ini = new IniCtrl();
            ini.Open(Name);
            // Restored straight after Open, so the asserts and later tests run under the original
            // culture.
            CultureInfo.CurrentCulture = culture;

            Assert.Equal("C:\\logs\\ü", IniCtrl._sectLog.FilePath);
            Assert.Equal("= a comment", IniCtrl._sectLog.Comment);
            Assert.Equal(LogUnitType.Scale, IniCtrl._sectLog.Unit);
            Assert.Equal(LogEnableDisableType.TypeEnable, IniCtrl._sectLog.CheckSum);
            Assert.Equal(921600, IniCtrl._sectSerialConfig.Baudrate);
            Assert.Equal(1, IniCtrl._sectSerial[0].Connect);
            Assert.Equal(9, IniCtrl._sectSerial[0].Port);
            Assert.Equal("m/s2", IniCtrl._sectDisplay.UnitAccl);
            Assert.Equal("G320PDG", IniCtrl._sectionModel.Model);
            Assert.Equal(0.0125, IniCtrl._sectionModel.Gyro_SF);
            Assert.Equal(-1234, IniCtrl._sectionModel.Temp25);
            Assert.Equal(LogEnableDisableType.TypeEnable, IniCtrl._sectionModel.Euler);
        }

        [Fact]
        public void SetSectionModelDataSelectsTheModelOfTheConnectedSensor()
        {
            File.WriteAllText(FilePath, string.Join("\n",
                "[model_40]", "Gyro_SF=0.25", "", "[model_41]", "Gyro_SF=0.5", "Attitude=1", "", "[LOG]", "Comment=kept"));
            IniCtrl ini = new IniCtrl();
            ini.Open(Name);

            // As the Gyro_SF values show, ID_G365PDF0 picks [model_40] and ID_G370PDF0 picks
            // [model_41].
            ProductInfo.ID = ImuProductID.ID_G365PDF0;
            ini.SetSectionModelData();
            Assert.Equal(0.25, IniCtrl._sectionModel.Gyro_SF);

            ProductInfo.ID = ImuProductID.ID_G370PDF0;
            ProductInfo.Version = 2;
            ini.SetSectionModelData();
            Assert.Equal(0.5, IniCtrl._sectionModel.Gyro_SF);
            // With version 2, Euler is Disable even though [model_41] has Attitude=1.
            Assert.Equal(LogEnableDisableType.TypeDisable, IniCtrl._sectionModel.Euler);

            ini.Save();
            // Save leaves the in-memory flag as it was.
            Assert.Equal(LogEnableDisableType.TypeDisable, IniCtrl._sectionModel.Euler);
            ini = new IniCtrl();
            ini.Open(Name);
            ProductInfo.Version = 3;
            ini.SetSectionModelData();
            // After reopening, the same section gives Enable with version 3, so the result depends
            // on the version.
            Assert.Equal(LogEnableDisableType.TypeEnable, IniCtrl._sectionModel.Euler);
            // Save keeps the other sections: the LOG comment survives, and [model_41] appears once
            // rather than being appended again.
            Assert.Equal("kept", IniCtrl._sectLog.Comment);
            Assert.Single(File.ReadAllLines(FilePath), line => line == "[model_41]");
        }
    }
}
