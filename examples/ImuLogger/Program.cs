/*
 * Logs a fixed number of sensor samples to a CSV file. Main reads RATE and COUNT, loads the
 * settings, opens the serial port and starts its read thread, whose handler queues every received
 * frame in _frames. It then identifies the sensor through register reads, sets up a Parser, and
 * switches both the sensor and the reader to sampling. Each queued frame becomes log rows until
 * COUNT rows are written or no frame arrives for a second. WriteRegister, ReadRegister and
 * ReadText send three-byte commands and take replies from that same queue, so they have to run
 * before sampling starts, while a reply still arrives as one four-byte frame. At the end it stops
 * sampling, closes the port and saves the settings back to the ini file.
 */
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using ImuLib;

namespace ImuLogger
{
    /// <summary>
    /// ImuLogger RATE COUNT: logs COUNT samples of a sensor that outputs RATE samples per second,
    /// with the settings of ImuLogger.ini in the working directory.
    /// </summary>
    public static class Program
    {
        static Serial _serial;
        /// <summary>
        /// Unbounded queue between the read thread, which adds frames, and the main thread, which
        /// takes them. Register replies and burst packets share it, so a frame left over in it is
        /// taken as the next reply or sample.
        /// </summary>
        static BlockingCollection<byte[]> _frames = new BlockingCollection<byte[]>();

        public static int Main(string[] args)
        {
            // Both arguments are required and are parsed with the invariant culture, so the rate
            // uses '.' as decimal point, e.g. 62.5. A missing argument throws
            // IndexOutOfRangeException.
            float rate = float.Parse(args[0], CultureInfo.InvariantCulture);
            int count = int.Parse(args[1], CultureInfo.InvariantCulture);

            // Settings
            IniCtrl ini = new IniCtrl();
            ini.Open("ImuLogger");
            // Only the port of the first serial section is used.
            int port = IniCtrl._sectSerial[0].Port;

            // Connect
            _serial = new Serial(1);
            _serial.Init(port, IniCtrl._sectSerialConfig.Baudrate, int.Parse(DataBit.DataBit8), ParityString.None, int.Parse(StopBit.StopBit1));
            // A failed open ends the program with exit code 1 before anything is sent to the
            // sensor.
            if (!_serial.Open())
            {
                Console.WriteLine("cannot open COM" + port);
                return 1;
            }
            _serial.ReadDust();
            // The reader reuses its buffer, so each frame is copied.
            _serial.ReadEvent += (id, msg, length) => _frames.Add(msg.Take(length).ToArray());
            _serial.StartReadThread();

            // Identify
            WriteRegister(0x7E, 0x01);
            // The product ID and the serial number are text, each kept in four registers, and the
            // version is one 16-bit word. A read that times out counts as 0.
            string prodId = ReadText(0x6A);
            int version = ReadRegister(0x72);
            string serialNum = ReadText(0x74);
            ImuProductID id;
            // A product ID such as G365PDF0 maps to ImuProductID.ID_G365PDF0, and text with no
            // matching member gives ID_Unknown. ProductInfo must be set before
            // SetSectionModelData, which picks the model section by ID and version. It must also
            // be set before the Parser, since ImuCommon.SensByteNum depends on the ID.
            ProductInfo.ID = Enum.TryParse("ID_" + prodId, out id) ? id : ImuProductID.ID_Unknown;
            ProductInfo.Version = version;
            ini.SetSectionModelData();

            // Parser
            Parser parser = new Parser();
            // The parser checks this first byte of every burst packet, and the reader is given the
            // same address, so the two must agree.
            parser.BurstAddr = 0x80;
            _serial._burstAddr = 0x80;
            parser.Kugiri = IniCtrl._sectLog.Delimiter == LogDelimiterType.Tab ? Separator.Tab : Separator.Comma;
            // Seconds between samples, e.g. 0.001 at 1000 samples per second.
            parser.Interval = 1 / rate;
            parser.Init(rate);

            // Log
            WriteRegister(0x7E, 0x00);
            WriteRegister(0x03, 0x01);
            // In sampling mode register replies would arrive byte by byte, which is why
            // identification comes before this switch.
            _serial.Mode = SerialReadMode.Sampling;
            LogUnitType unit = IniCtrl._sectLog.Unit;
            // If FilePath is absolute, Path.Combine drops the working directory and uses FilePath
            // alone.
            string dir = Path.Combine(Directory.GetCurrentDirectory(), IniCtrl._sectLog.FilePath);
            Directory.CreateDirectory(dir);
            DateTime start = DateTime.Now;
            // Named after the start time to the second. With append set to false, StreamWriter
            // overwrites an existing file of the same name.
            string path = Path.Combine(dir, "ImuLogger_" + start.ToString("yyyyMMdd_HHmmss", CultureInfo.InvariantCulture) + ".csv");
            int rows = 0;
            using (StreamWriter log = new StreamWriter(path, false, Encoding.UTF8))
            {
                string[] header = parser.GetLogHeader(LogHeaderType.DateTime);
                // Each header row is a template from GetLogHeader whose fixed slots are filled
                // with this run's values, e.g. the date in slot 1 and the time in slot 3.
                header[1] = start.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture);
                header[3] = start.ToString("HH:mm:ss", CultureInfo.InvariantCulture);
                log.WriteLine(string.Join(parser.Kugiri, header));
                header = parser.GetLogHeader(LogHeaderType.ProdID);
                header[1] = prodId;
                header[3] = version.ToString(CultureInfo.InvariantCulture);
                header[5] = serialNum;
                log.WriteLine(string.Join(parser.Kugiri, header));
                header = parser.GetLogHeader(LogHeaderType.Condition_1);
                header[1] = "COM" + port;
                header[3] = rate.ToString(CultureInfo.InvariantCulture);
                log.WriteLine(string.Join(parser.Kugiri, header));
                header = parser.GetLogHeader(LogHeaderType.Condition_2);
                header[1] = IniCtrl._sectionModel.Gyro_SF.ToString(CultureInfo.InvariantCulture);
                header[3] = IniCtrl._sectionModel.Accl_SF.ToString(CultureInfo.InvariantCulture);
                log.WriteLine(string.Join(parser.Kugiri, header));
                header = parser.GetLogHeader(LogHeaderType.Comment);
                header[1] = IniCtrl._sectLog.Comment;
                log.WriteLine(string.Join(parser.Kugiri, header));
                // Column names for the chosen unit. Data rows, error rows and this header have the
                // same number of columns.
                header = parser.GetLogHeader(unit == LogUnitType.Digit ? LogHeaderType.DataDigitA : LogHeaderType.DataScaleA);
                log.WriteLine(string.Join(parser.Kugiri, header));

                byte[] frame;
                // Ends once count rows are written or no frame arrives within 1000 ms, so a silent
                // sensor gives a shorter log instead of a hang.
                while (rows < count && _frames.TryTake(out frame, 1000))
                {
                    // A return of 2 means the frame failed the address, length or closing-byte
                    // check; it is printed as hex and not counted. A return of 1 still logs the
                    // row.
                    if (parser.ParseBytes(frame, frame.Length) == 2)
                    {
                        Console.WriteLine(parser.Byte2Strings(frame, frame.Length));
                        continue;
                    }
                    // A counter gap sets LostDataCounter to the number of missing samples. Each
                    // ErrorStrings call yields one NG row and lowers the counter by one, so this
                    // loop ends. These rows count toward count, so the file can end with more rows
                    // than asked for.
                    while (parser.LostDataCounter > 0)
                    {
                        log.WriteLine(parser.ErrorStrings(unit));
                        rows++;
                    }
                    log.WriteLine(parser.JoinStrings(unit));
                    rows++;
                }
            }

            // Stop and save
            WriteRegister(0x03, 0x02);
            // The reader goes back to configuration framing before the port is closed. ClosePol is
            // polled until it reports the port closed.
            _serial.Mode = SerialReadMode.Configuration;
            while (!_serial.ClosePol())
            {
            }
            // Reached only after a successful session; a failed open returns before this, so the
            // settings are not saved.
            ini.Save();
            Console.WriteLine(path + ": " + rows + " rows");
            return 0;
        }

        /// <summary>
        /// A write is three bytes: the register with bit 7 set, the value, and 0x0D. For example,
        /// WriteRegister(0x03, 0x01) sends 83 01 0D. No reply is awaited.
        /// </summary>
        static void WriteRegister(byte register, byte value)
        {
            _serial.Write(new byte[] { (byte)(0x80 | register), value, 0x0D });
        }

        /// <summary>
        /// Reads one 16-bit register; the reply frame is [register, high, low, 0x0D].
        /// </summary>
        static int ReadRegister(byte register)
        {
            // A read is the register with bit 7 clear, 0x00, and 0x0D. The reply is simply the
            // next frame in the queue.
            _serial.Write(new byte[] { register, 0x00, 0x0D });
            byte[] reply;
            // A timeout or a frame of any other length gives 0, so a failed read looks the same as
            // a register holding 0.
            if (!_frames.TryTake(out reply, 1000) || reply.Length != 4)
            {
                return 0;
            }
            // Big-endian word: the reply 6A 33 47 0D gives 0x3347.
            return reply[1] << 8 | reply[2];
        }

        /// <summary>
        /// Reads text kept in four registers from the first, two characters each, low byte first.
        /// </summary>
        static string ReadText(byte first)
        {
            StringBuilder text = new StringBuilder();
            for (int i = 0; i < 4; i++)
            {
                // The registers are two addresses apart, so starting at 0x6A the reads are 0x6A,
                // 0x6C, 0x6E and 0x70.
                int word = ReadRegister((byte)(first + 2 * i));
                // The low byte comes first, so the word 0x3347 gives "G3". That makes eight
                // characters in all, with white space at either end trimmed.
                text.Append((char)(word & 0xFF)).Append((char)(word >> 8));
            }
            return text.ToString().Trim();
        }
    }
}
