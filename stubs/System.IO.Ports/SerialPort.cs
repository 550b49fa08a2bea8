// Stand-in for System.IO.Ports.SerialPort, Parity and StopBits: a port is an EEPROM image file
// ecu/<PORT>.augee in the working directory, with the simulated VelroTro ECU (SimulatedEcu) behind it (no device here).
using System.Collections.Generic;

namespace System.IO.Ports
{
    public enum Parity
    {
        None
    }

    public enum StopBits
    {
        One
    }

    public class SerialPort
    {
        private const string DevicePrefix = "\\\\.\\";
        private const string ImageFolder = "ecu";
        private const string ImageExtension = ".augee";
        private const int BitsPerByte = 10;

        // A port is open to one SerialPort at a time, as on Windows.
        private static readonly HashSet<string> OpenPorts = new HashSet<string>();

        private readonly string portName;
        private readonly double byteTime;
        private readonly Queue<(byte Value, double ReadyAt)> incoming = new Queue<(byte Value, double ReadyAt)>();
        private double lastReadyAt;
        private SimulatedEcu device;

        /// <summary>
        /// Parity, dataBits and stopBits are ignored, while System.IO.Ports range-checks them and
        /// baudRate.
        /// </summary>
        public SerialPort(string portName, int baudRate, Parity parity, int dataBits, StopBits stopBits)
        {
            this.portName = portName.StartsWith(DevicePrefix) ? portName.Substring(DevicePrefix.Length) : portName;
            byteTime = (double)BitsPerByte / baudRate;
        }

        public int ReadTimeout { get; set; }

        public int WriteTimeout { get; set; }

        public bool IsOpen { get; private set; }

        public static string[] GetPortNames()
        {
            string folder = Path.Combine(Directory.GetCurrentDirectory(), ImageFolder);
            if (!Directory.Exists(folder))
            {
                return new string[0];
            }
            string[] names = Array.ConvertAll(Directory.GetFiles(folder, "*" + ImageExtension), Path.GetFileNameWithoutExtension);
            Array.Sort(names, StringComparer.Ordinal);
            return names;
        }

        /// <summary>
        /// Opening an instance that is already open throws UnauthorizedAccessException here, while
        /// System.IO.Ports throws InvalidOperationException.
        /// </summary>
        public void Open()
        {
            string imagePath = Path.Combine(Directory.GetCurrentDirectory(), ImageFolder, portName + ImageExtension);
            if (!File.Exists(imagePath))
            {
                throw new IOException("No ECU on port " + portName + " (" + imagePath + " not found).");
            }
            device = SimulatedEcu.Get(imagePath);
            lock (OpenPorts)
            {
                if (!OpenPorts.Add(device.ImagePath))
                {
                    throw new UnauthorizedAccessException("Access to the port " + portName + " is denied.");
                }
            }
            incoming.Clear();
            IsOpen = true;
        }

        public void Close()
        {
            incoming.Clear();
            device?.DiscardPartialPacket();
            if (IsOpen)
            {
                lock (OpenPorts)
                {
                    OpenPorts.Remove(device.ImagePath);
                }
            }
            IsOpen = false;
        }

        public void DiscardInBuffer()
        {
            incoming.Clear();
        }

        public void DiscardOutBuffer()
        {
            // Written bytes reach the device at once; nothing is ever waiting to go out.
        }

        /// <summary>
        /// Nothing checks IsOpen or the arguments, unlike System.IO.Ports, which throws
        /// InvalidOperationException on a closed port.
        /// </summary>
        public void Write(byte[] buffer, int offset, int count)
        {
            double now = SimulatedEcu.Now;
            if (!File.Exists(device.ImagePath))
            {
                return; // the image file is gone: the cable is pulled
            }
            byte[] answer = device.Receive(buffer, offset, count);
            double start = Math.Max(now + count * byteTime, lastReadyAt);
            for (int i = 0; i < answer.Length; i++)
            {
                lastReadyAt = start + (i + 1) * byteTime;
                incoming.Enqueue((answer[i], lastReadyAt));
            }
        }

        /// <summary>
        /// ReadTimeout is ignored: a byte not yet due throws TimeoutException at once, where
        /// System.IO.Ports waits up to ReadTimeout, which is infinite by default.
        /// </summary>
        public int ReadByte()
        {
            if (incoming.Count == 0 || incoming.Peek().ReadyAt > SimulatedEcu.Now)
            {
                throw new TimeoutException("No byte received on " + portName + ".");
            }
            return incoming.Dequeue().Value;
        }
    }
}
