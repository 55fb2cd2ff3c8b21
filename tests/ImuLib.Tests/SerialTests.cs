/*
 * Runs Serial against a separate device process that replays the lines of packets.txt as burst
 * packets and answers register commands. The tests check how the read thread splits the byte
 * stream into frames in each mode. The constructor sets up a G365PDF0 with checksum, making
 * SensByteNum 20. It then writes packets.txt, starts the device, and waits for its COM11 link.
 * Dispose closes the port, stops the device and removes both files. Connect opens the port and
 * queues a copy of every frame, as the logger does.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

namespace ImuLib.Tests
{
    /// <summary>
    /// Serial over the sensor stand-in (stubs/imu_device.py), which links its pseudo-terminal as
    /// COM<n> in the working directory; the test host runs with the serial-line shim preloaded.
    /// </summary>
    public class SerialTests : IDisposable
    {
        const int Port = 11;
        static readonly string[] Lines = { "0834 005A FFCE 0000 00C8 0000 07D4 0002", "0835 005B FFCF 0001 00C9 0001 07D5 0004", "0836 005C FFD0 0002 00CA 0002 07D6 0006" };

        Process _device;
        Serial _serial = new Serial(1);
        BlockingCollection<byte[]> _frames = new BlockingCollection<byte[]>();

        public SerialTests()
        {
            new IniCtrl();
            IniCtrl._sectLog.CheckSum = LogEnableDisableType.TypeEnable;
            ProductInfo.ID = ImuProductID.ID_G365PDF0;
            File.WriteAllLines("packets.txt", Lines);
            ProcessStartInfo info = new ProcessStartInfo("python3");
            foreach (string arg in new[] { "imu_device.py", Port.ToString(), "packets.txt", "--prod", "G365PDF0", "--checksum" })
            {
                info.ArgumentList.Add(arg);
            }
            _device = Process.Start(info);
            // Waits at most 100 x 50 ms = 5 s for the link; if it never appears, Open in Connect
            // fails the test.
            for (int i = 0; i < 100 && !File.Exists("COM" + Port); i++)
            {
                Thread.Sleep(50);
            }
        }

        public void Dispose()
        {
            while (!_serial.ClosePol())
            {
            }
            _device.Kill();
            _device.WaitForExit();
            File.Delete("COM" + Port);
            File.Delete("packets.txt");
        }

        void Connect()
        {
            _serial.Init(Port, 460800, 8, ParityString.None, 1);
            Assert.True(_serial.Open());
            // Matches the first byte that ParserTests.Packet writes, so burst frames compare byte
            // for byte.
            _serial._burstAddr = 0x80;
            _serial.ReadEvent += (id, msg, length) => _frames.Add(msg.Take(length).ToArray());
            _serial.StartReadThread();
        }

        byte[] NextFrame()
        {
            byte[] frame;
            // Every expected frame must arrive within 2 s.
            Assert.True(_frames.TryTake(out frame, 2000));
            return frame;
        }

        [Fact]
        public void RegisterReadInConfigurationModeIsOneFourByteFrame()
        {
            Connect();
            // The write to 0x7E yields no frame: only the read reply arrives, and nothing follows
            // within 300 ms.
            _serial.Write(new byte[] { 0x80 | 0x7E, 0x01, 0x0D });
            _serial.Write(new byte[] { 0x6A, 0x00, 0x0D });

            Assert.Equal(new byte[] { 0x6A, (byte)'3', (byte)'G', 0x0D }, NextFrame());
            Assert.False(_frames.TryTake(out _, 300));
        }

        [Fact]
        public void ListenerThatThrowsLosesOnlyItsOwnFrame()
        {
            bool thrown = false;
            // Attached before Connect, so it runs ahead of the queuing handler, and it throws only
            // on the first frame.
            _serial.ReadEvent += (id, msg, length) => { if (!thrown) { thrown = true; throw new InvalidOperationException(); } };
            Connect();
            _serial.Write(new byte[] { 0x80 | 0x7E, 0x01, 0x0D });
            _serial.Write(new byte[] { 0x6A, 0x00, 0x0D });
            _serial.Write(new byte[] { 0x6C, 0x00, 0x0D });

            // The 0x6A reply never reaches the queue either, but the read thread keeps going and
            // delivers the 0x6C reply.
            Assert.Equal(new byte[] { 0x6C, (byte)'5', (byte)'6', 0x0D }, NextFrame());
        }

        [Fact]
        public void EachBurstPacketIsOneFrameOfSensByteNum()
        {
            Connect();
            _serial.Write(new byte[] { 0x80 | 0x7E, 0x00, 0x0D });
            _serial.Write(new byte[] { 0x80 | 0x03, 0x01, 0x0D });
            _serial.Mode = SerialReadMode.Sampling;

            foreach (string line in Lines)
            {
                byte[] frame = NextFrame();
                // In sampling mode each packet arrives as one frame of SensByteNum bytes.
                Assert.Equal(ImuCommon.SensByteNum, frame.Length);
                Assert.Equal(ParserTests.Packet(line), frame);
            }
        }

        [Fact]
        public void LoneByteInSamplingModeIsOneByteFrame()
        {
            Connect();
            _serial.Mode = SerialReadMode.Sampling;
            _serial.Write(new byte[] { 0x80 | 0x7E, 0x01, 0x0D });
            _serial.Write(new byte[] { 0x6A, 0x00, 0x0D });

            // In sampling mode a register reply is not framed as four bytes: each byte becomes its
            // own frame, which is why the logger reads registers before switching modes.
            Assert.Equal(new byte[] { 0x6A }, NextFrame());
            Assert.Equal(new byte[] { (byte)'3' }, NextFrame());
        }

        [Fact]
        public void OpenOfMissingPortFailsAndClosePolClosesThePort()
        {
            Serial missing = new Serial(2);
            // No COM99 link exists, so Open returns false rather than throwing.
            missing.Init(99, 460800, 8, ParityString.None, 1);
            Assert.False(missing.Open());

            Connect();
            Assert.True(_serial.IsOpen());
            while (!_serial.ClosePol())
            {
            }
            Assert.False(_serial.IsOpen());
        }
    }
}
