// Stand-in for System.IO.Ports.SerialPort with the fingerprint reader behind it, for Mono on Linux,
// where there is no reader and Mono's own port raises no DataReceived. Only the members that Form1
// and _FenmetecFinger call. The reader sits on the port named by READER_PORT (default COM3), and
// changing it unplugs the reader; the finger on its sensor is the content of the file named by
// READER_FINGER (unset or empty: none).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Threading;

namespace E_Mouse
{
    using FP = _FenmetecFinger.FP_STATUS;

    class SerialPort
    {
        const int TemplateSize = 193;
        const string Version = "Reader stand-in 1.0";

        class User
        {
            public byte Privilege;
            public byte[] Template;
        }

        // What the reader keeps, per port, for the life of the process.
        class Reader
        {
            public SortedDictionary<int, User> Users = new SortedDictionary<int, User>();
            public Dictionary<int, byte[]> FirstCapture = new Dictionary<int, byte[]>();
            public byte CaptureTimeout;
        }

        static Dictionary<string, Reader> readers = new Dictionary<string, Reader>();

        string portName;
        Reader reader;
        List<byte> txBytes = new List<byte>();
        List<byte> rxBytes = new List<byte>();

        public Handshake Handshake { get; set; }
        public Encoding Encoding { get; set; }
        public bool IsOpen { get; private set; }
        public event SerialDataReceivedEventHandler DataReceived;

        public SerialPort(string portName, int baudRate, Parity parity, int dataBits, StopBits stopBits)
        {
            this.portName = portName;
        }

        static string ReaderPort
        {
            get { return Environment.GetEnvironmentVariable("READER_PORT") ?? "COM3"; }
        }

        public static string[] GetPortNames()
        {
            return new string[] { ReaderPort };
        }

        public void Open()
        {
            if (portName != ReaderPort) throw new IOException("The port '" + portName + "' does not exist.");
            lock (readers)
            {
                if (!readers.TryGetValue(portName, out reader)) readers[portName] = reader = new Reader();
            }
            IsOpen = true;
        }

        public void Close()
        {
            IsOpen = false;
            lock (rxBytes) rxBytes.Clear();
            txBytes.Clear();
        }

        public int BytesToRead
        {
            get { lock (rxBytes) return rxBytes.Count; }
        }

        public int Read(byte[] buffer, int offset, int count)
        {
            lock (rxBytes)
            {
                int n = Math.Min(count, rxBytes.Count);
                rxBytes.CopyTo(0, buffer, offset, n);
                rxBytes.RemoveRange(0, n);
                return n;
            }
        }

        // The chars go out as Encoding makes them bytes, as on the real port. A reader moved off this
        // port (READER_PORT changed) answers nothing.
        public void Write(char[] buffer, int offset, int count)
        {
            if (!IsOpen) throw new InvalidOperationException("The port is closed.");
            txBytes.AddRange(Encoding.GetBytes(buffer, offset, count));
            if (portName != ReaderPort) txBytes.Clear();

            // A command frame is F5 cmd p1 p2 p3 0 CHK F5, CHK the XOR of the five bytes between.
            while (txBytes.Count >= 8)
            {
                byte[] f = txBytes.Take(8).ToArray();
                if (f[0] != 0xF5 || f[7] != 0xF5 || (f[1] ^ f[2] ^ f[3] ^ f[4] ^ f[5]) != f[6])
                {
                    txBytes.RemoveAt(0);
                    continue;
                }
                txBytes.RemoveRange(0, 8);
                List<byte> reply;
                lock (reader) reply = Answer(f[1], f[2], f[3], f[4]);
                if (reply == null) continue;
                lock (rxBytes) rxBytes.AddRange(reply);
                // As on the real port, DataReceived comes from another thread.
                ThreadPool.QueueUserWorkItem(delegate
                {
                    SerialDataReceivedEventHandler handler = DataReceived;
                    if (handler != null && IsOpen) handler(this, null);
                });
            }
        }

        // The reply header: F5 cmd q1 q2 q3 0 CHK F5, CHK the XOR of bytes 1 to 5.
        static List<byte> Header(byte cmd, int q1, int q2, FP q3)
        {
            return Header(cmd, q1, q2, (byte)q3);
        }

        static List<byte> Header(byte cmd, int q1, int q2, byte q3)
        {
            byte chk = (byte)(cmd ^ q1 ^ q2 ^ q3);
            return new List<byte> { 0xF5, cmd, (byte)q1, (byte)q2, q3, 0, chk, 0xF5 };
        }

        // The header with the data length in q1 q2, then F5 data CHK F5, CHK the XOR of the data.
        static List<byte> Packet(byte cmd, List<byte> data)
        {
            List<byte> reply = Header(cmd, data.Count >> 8, data.Count & 0xFF, FP.FP_ACK_SUCCESS);
            reply.Add(0xF5);
            reply.AddRange(data);
            reply.Add(data.Aggregate((byte)0, (chk, b) => (byte)(chk ^ b)));
            reply.Add(0xF5);
            return reply;
        }

        // The finger on the sensor: its template is the file's content repeated to fill 193 bytes.
        static byte[] Capture()
        {
            string path = Environment.GetEnvironmentVariable("READER_FINGER");
            if (string.IsNullOrEmpty(path) || !File.Exists(path)) return null;
            byte[] content = File.ReadAllBytes(path);
            if (content.Length == 0) return null;
            byte[] template = new byte[TemplateSize];
            for (int i = 0; i < TemplateSize; i++) template[i] = content[i % content.Length];
            return template;
        }

        List<byte> Answer(byte cmd, byte p1, byte p2, byte p3)
        {
            int id = p1 * 256 + p2;
            switch (cmd)
            {
                case 0x26: // versione
                    return Packet(cmd, Encoding.ASCII.GetBytes(Version).ToList());
                case 0x2E: // timeout acquisizione
                    if (p3 == 0) reader.CaptureTimeout = p2;
                    return Header(cmd, 0, reader.CaptureTimeout, FP.FP_ACK_SUCCESS);
                case 0x05: // cancella tutti gli utenti
                    reader.Users.Clear();
                    return Header(cmd, 0, 0, FP.FP_ACK_SUCCESS);
                case 0x2B: // tutti gli utenti
                    List<byte> list = new List<byte> { (byte)(reader.Users.Count >> 8), (byte)reader.Users.Count };
                    foreach (KeyValuePair<int, User> u in reader.Users)
                    {
                        list.AddRange(new byte[] { (byte)(u.Key >> 8), (byte)u.Key, u.Value.Privilege });
                    }
                    return Packet(cmd, list);
                case 0x01:
                case 0x02:
                case 0x03: // registrazione, passi 1-3
                    return Header(cmd, 0, 0, AddStep(cmd, id, p3));
                case 0x0C: // confronto 1:N
                    byte[] finger = Capture();
                    if (finger == null) return Header(cmd, 0, 0, FP.FP_ACK_TIMEOUT);
                    foreach (KeyValuePair<int, User> u in reader.Users)
                    {
                        if (u.Value.Template.SequenceEqual(finger)) return Header(cmd, u.Key >> 8, u.Key & 0xFF, u.Value.Privilege);
                    }
                    return Header(cmd, 0, 0, FP.FP_ACK_NOUSER);
                case 0x31: // upload template utente
                    User user;
                    if (!reader.Users.TryGetValue(id, out user)) return Header(cmd, 0, 0, FP.FP_ACK_NOUSER);
                    List<byte> data = new List<byte> { p1, p2, user.Privilege };
                    data.AddRange(user.Template);
                    return Packet(cmd, data);
            }
            return null;
        }

        FP AddStep(byte step, int id, byte privilege)
        {
            byte[] finger = Capture();
            byte[] first;
            if (finger == null) return FP.FP_ACK_TIMEOUT;
            if (step == 0x01)
            {
                if (reader.Users.ContainsKey(id)) return FP.FP_ACK_USER_EXIST;
                reader.FirstCapture[id] = finger;
                return FP.FP_ACK_SUCCESS;
            }
            if (!reader.FirstCapture.TryGetValue(id, out first) || !first.SequenceEqual(finger)) return FP.FP_ACK_FAIL;
            if (step == 0x03)
            {
                reader.FirstCapture.Remove(id);
                reader.Users[id] = new User { Privilege = privilege, Template = finger };
            }
            return FP.FP_ACK_SUCCESS;
        }
    }
}
