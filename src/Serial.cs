/*
 * Wraps a serial port and a background reader thread that splits incoming bytes into frames and
 * raises ReadEvent for each one. The calls go in order: Init builds the port and thread and sets
 * Configuration mode, Open opens the port, and StartReadThread runs Read until _continue is
 * cleared. Read picks each frame's length from its first byte: _burstAddr starts an
 * ImuCommon.SensByteNum-byte frame, other bytes under 127 start 4-byte frames in Configuration
 * mode, and any other byte is a frame by itself. The write methods send three-byte commands ending
 * in a carriage return. Close and ClosePol clear _continue, wait for the thread and release the
 * port.
 */
using System;
using System.IO.Ports;
using System.Diagnostics;
using System.Threading;

namespace ImuLib
{
    public class Serial : IDisposable
    {
        public event ReadDelegate ReadEvent;

        private SerialPort _serialPort;
        private Thread _readThread;
        /// <summary>
        /// Cleared by Close or ClosePol on the caller's thread and polled by Read's loop on the
        /// reader thread.
        /// </summary>
        private bool _continue;
        /// <summary>
        /// First-byte value that makes Read expect a full ImuCommon.SensByteNum-byte frame.
        /// </summary>
        [CLSCompliant(false)] public byte _burstAddr { get; set; }
        /// <summary>
        /// Passed back as the first argument of ReadEvent and shown in the debug output, so
        /// listeners can tell instances apart.
        /// </summary>
        private int _sequentialId;
        private SerialReadMode _mode;
        public SerialReadMode Mode
        {
            get { return _mode; }
            set { _mode = value; }
        }

        /// <summary>
        /// Size of Read's frame buffer, so every frame length Read can choose must fit within 256
        /// bytes.
        /// </summary>
        const int BUF_SIZE = 256;

        public Serial(int id)
        {
            _sequentialId = id;
        }

        /// <summary>
        /// Always returns true. A parity string other than "even" or "odd" falls back to None, and
        /// a stopbit other than 2 falls back to One. For example, Init(3, 115200, 8, "even", 1)
        /// sets up COM3 at 115200 baud, 8E1.
        /// </summary>
        public bool Init(int portno, int baudrate, int databit, string parity, int stopbit)
        {
            _serialPort = new SerialPort();
            // The thread is only created here, and a Thread can be started once, so
            // StartReadThread works once per Init.
            _readThread = new Thread(Read);

            _serialPort.PortName = "COM" + portno.ToString();
            _serialPort.BaudRate = baudrate;
            _serialPort.DataBits = databit;
            if (parity == "none"){
                _serialPort.Parity = Parity.None;
            } else if(parity == "even"){
                _serialPort.Parity = Parity.Even;
            } else if(parity == "odd"){
                _serialPort.Parity = Parity.Odd;
            } else {
                _serialPort.Parity = Parity.None;
            }
            if(stopbit == 1){
                _serialPort.StopBits = StopBits.One;
            } else if(stopbit == 2) {
                _serialPort.StopBits = StopBits.Two;
            } else {
                _serialPort.StopBits = StopBits.One;
            }
            _serialPort.RtsEnable = true;
            _serialPort.ReadBufferSize = 1024 * 128;
            // The 500 ms read timeout makes Read's blocking call give up at least every half
            // second, so its loop gets to recheck _continue. Close's 500 ms Join uses the same
            // span.
            _serialPort.ReadTimeout = 500;
            _serialPort.WriteTimeout = 500;
            _continue = true;
            // Starting in Configuration mode makes Read treat a first byte under 127 as the start
            // of a 4-byte reply.
            Mode = SerialReadMode.Configuration;
            return true;
        }

        /// <summary>
        /// Returns false if the port is already open or the system refuses it (IOException or
        /// UnauthorizedAccessException). Any other exception reaches the caller. Init must come
        /// first.
        /// </summary>
        public bool Open()
        {
            if(_serialPort.IsOpen) return false;
            try
            {
                _serialPort.Open();
            }
            catch (System.IO.IOException)
            {
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Call after Open, because Read leaves its loop at once when the port is not open.
        /// </summary>
        public void StartReadThread()
        {
            _readThread.Start();
        }

        public bool IsOpen()
        {
            if (_serialPort == null) return false;
            return _serialPort.IsOpen;
        }

        /// <summary>
        /// Waits at most 500 ms for the reader and then closes the port anyway. Join on a thread
        /// that was never started throws ThreadStateException, which is ignored here.
        /// </summary>
        public void Close()
        {
            _continue = false;
            if (null != _readThread)
            {
                try
                {
                    _readThread.Join(500);
                }
                catch (System.Threading.ThreadStateException)
                {
                }
                _readThread = null;
            }
            if (null != _serialPort)
            {
                _serialPort.Close();
                _serialPort = null;
            }
        }

        /// <summary>
        /// Waits only 50 ms. The port is released only if the reader has ended or never started,
        /// and false is returned otherwise, so the caller can call again until it gets true.
        /// </summary>
        public bool ClosePol()
        {
            bool retThread = false;
            _continue = false;
            if (null != _readThread)
            {
                try
                {
                    retThread = _readThread.Join(50);
                }
                catch (System.Threading.ThreadStateException)
                {
                    retThread = true;
                }
                if (retThread)
                {
                    _readThread = null;
                    if (null != _serialPort)
                    {
                        _serialPort.Close();
                        _serialPort = null;
                    }
                }
            }
            else
            {
                if (null != _serialPort)
                {
                    _serialPort.Close();
                    _serialPort = null;
                }
                retThread = true;
            }

            return retThread;
        }

        public void Write(byte[] by)
        {
            try
            {
                // Overwrites the third byte of the caller's array with 13 (carriage return). Only
                // the first 3 bytes are sent, and a shorter array, a closed port or a timeout
                // throws to the caller.
                by[2] = 13;
                Thread.Sleep(1);
                Debug.WriteLine(String.Format("@@@@[Serial-Write[{0}]] bytes:{1}", _sequentialId, BitConverter.ToString(by)));
                _serialPort.Write(by, 0, 3);
            }
            catch (System.Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Same as Write but without the 1 ms pause before sending.
        /// </summary>
        public void WriteWaitZero(byte[] by)
        {
            try
            {
                by[2] = 13;
                Debug.WriteLine(String.Format("@@@@[Serial-Write[{0}]] bytes:{1}", _sequentialId, BitConverter.ToString(by)));
                _serialPort.Write(by, 0, 3);
            }
            catch (System.Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Same steps as Write: set the carriage return, pause 1 ms, log and send 3 bytes.
        /// </summary>
        public void WriteProdSENYO(byte[] by)
        {
            try
            {
                by[2] = 13;
                Thread.Sleep(1);
                Debug.WriteLine(String.Format("@@@@[Serial-Write[{0}]] bytes:{1}", _sequentialId, BitConverter.ToString(by)));
                _serialPort.Write(by, 0, 3);
            }
            catch (System.Exception)
            {
                throw;
            }
        }

        public static string[] GetPorts()
        {
            return SerialPort.GetPortNames();
        }

        /// <summary>
        /// IDisposableの実装
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposeの本当の実装
        /// </summary>
        /// <param name="disposing">falseの場合はデストラクタから呼び出された場合</param>
        protected virtual void Dispose(bool disposing)
        {
            // Only the port is released here; the reader thread is not stopped, so Close or
            // ClosePol should run first.
            if (disposing)
            {
                if (_serialPort != null) _serialPort.Dispose(); // オープンしているシリアルポートを安全に破棄しています
            }
        }

        private const int READ_WAIT_2000ms = 2000;
        public void ReadDust()
        {
            try
            {
                byte[] buf = new byte[BUF_SIZE];
                int byte2read = 1;
                int readByte = 0;
                // Reads one byte at a time into buf[1], discarding it, for up to 20000 ×
                // SensByteNum reads. The first 500 ms timeout, which comes once the line goes
                // quiet, ends the drain, and every exception is swallowed.
                for (int i = READ_WAIT_2000ms * ImuCommon.SensByteNum * 10; i > 0; i--)
                {
                    readByte = _serialPort.Read(buf, 1, byte2read);
                    Debug.WriteLine(String.Format("@@***@@[Serial-null-Read[{0}]] bytes:{1}", _sequentialId, BitConverter.ToString(buf, 0, readByte)));
                }
            }
            catch (System.TimeoutException)
            {
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// offsetIndex is where the next bytes land, byte2read is how many the frame still needs,
        /// and bfirst marks the first byte of a frame. For example, in Configuration mode a first
        /// byte 0x41 sets frameLength to 4. After that byte 3 remain, a read of 2 leaves 1 with
        /// offsetIndex 3, and the last byte raises ReadEvent with 4 bytes.
        /// </summary>
        public void Read()
        {
            byte[] buf = new byte[BUF_SIZE];
            int offsetIndex = 0;
            bool bfirst = true;
            int byte2read = 1;
            int frameLength = 0;
            int readByte = 0;

            while (_continue)
            {
                if (!_serialPort.IsOpen)
                {
                    break;
                }
                // Timeouts and every other exception are swallowed and the loop goes on with its
                // partial-frame counters intact, so one frame may be spread across several
                // timeouts.
                try
                {
                    // SerialPort.Read can return fewer bytes than requested, which is why the
                    // remaining count is kept and subtracted below.
                    readByte = _serialPort.Read(buf, offsetIndex, byte2read);
                    if (bfirst)
                    {
                        // AutoとNormalのアドレス判定
                        if (buf[offsetIndex].Equals(_burstAddr))
                        {
                            byte2read = ImuCommon.SensByteNum;
                        }
                        else
                        {
                            // Other bytes below 127 start a 4-byte reply only in Configuration mode.
                            // Otherwise, and for 127 and above, each byte is its own 1-byte frame.
                            if (buf[offsetIndex] < 127)
                            {
                                // to received rest of data (wStrBuf) on Configuration Mode
                                if (Mode == SerialReadMode.Configuration)
                                {
                                    byte2read = 4;
                                }
                                else
                                {
                                    byte2read = 1;
                                }
                            }
                            else
                            {
                                byte2read = 1;
                            }

                        }
                        frameLength = byte2read;
                    }
                    // The first byte counts toward the frame, so the byte just read is subtracted
                    // right after the frame length is chosen.
                    byte2read = byte2read - readByte;

                    if (byte2read <= 0)
                    {
                        Debug.WriteLine(String.Format("@@@@[Serial-Read[{0}]] bytes:{1}", _sequentialId, BitConverter.ToString(buf, 0, frameLength)));
                        // The next frame is set up first, so a listener that throws loses only
                        // this frame. buf is cleared and reused right after this call, so the
                        // listener must copy whatever it keeps before returning.
                        offsetIndex = 0;
                        bfirst = true;
                        byte2read = 1;
                        // Runs on the reader thread, and the listener gets the shared buffer
                        // together with the frame length.
                        ReadEvent(_sequentialId, buf, frameLength);
                        Array.Clear(buf, 0, buf.Length);
                    }
                    else
                    {
                        offsetIndex += readByte;
                        bfirst = false;
                    }        
                }
                catch (System.Exception)
                {
                }
            }
        }

        /// <summary>
        /// Returns the id given to the constructor, the same value that ReadEvent passes to
        /// listeners.
        /// </summary>
        public int GetSeqID()
        {
            return _sequentialId;
        }
    }
}
