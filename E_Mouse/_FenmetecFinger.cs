/*
 * Drives a fingerprint module over a serial port using 8-byte command frames and optional
 * variable-length data packets, and stores eigenvalue files on disk. Callers go through TxRxCmd
 * and TxRxData, which pass the payload, reply timeout and data-packet flag to a background worker
 * through mutex-guarded fields, then poll until the worker flags the cycle complete. The worker
 * frames the payload as 0xF5, payload, XOR checksum, 0xF5, and writes it. It then waits while the
 * DataReceived handler RxInterrupt appends incoming bytes to a shared buffer and raises _rxOK once
 * the awaited byte count is reached. Each new command clears that shared buffer, so only one
 * exchange can be in progress; the three AddFingerprintStep methods must be called in order and
 * share the ID chosen by the first.
 */
using System;
using System.IO;
using System.Text;
using System.IO.Ports;
using System.Threading;            
using System.Linq;
using System.Collections.Generic;
using System.Windows.Forms;
using ND_PerformanceCounter;


namespace E_Mouse
{
    class _FenmetecFinger
    {
        /// <summary>
        /// Guards every field shared between callers, the worker thread and RxInterrupt: the
        /// pending payload and its settings, the quit flag, the receive buffer and its flags, and
        /// opening or closing ComPort.
        /// </summary>
        Mutex mtx = new Mutex();
        // Latin-1 turns each char 0 to 255 into the byte of the same value, and back.
        static readonly Encoding Latin1 = Encoding.GetEncoding(28591);
        #region global variables
        /// <summary>
        /// Created and configured at the start of the worker thread, so Open, isOpen and Close act
        /// on it only once that thread has run.
        /// </summary>
        SerialPort ComPort;

        // Variabili d'interazione con thread esterno
        string _portName = "";        // nome porta
        int _portSpeed = 0;              // velocita' porta
        /// <summary>
        /// Pending payload for the worker; a non-empty value means a command is waiting, and the
        /// worker empties it when it takes it.
        /// </summary>
        string _data;
        int _msRxTO;                    // se >0 Timeout attesa risposta in msec, se =0 modalita' veloce
        bool _waitDataPacket;           // attende il data packet se TO abilitatto
        volatile bool _rxOK;                 // risposta del finger ricevuta correttamente
        bool _quit = false;             // se true, dice al tread di terminare al piu' presto
        string _minutiaPath;
        string userFilename;

        // Variabili private
        StringBuilder _rxBuffer = new StringBuilder();
        /// <summary>
        /// Byte count RxInterrupt compares against: 8 while waiting for a reply header, 8 + data
        /// length + 3 while waiting for a data packet, 0 after a clear.
        /// </summary>
        int _waitNBytes = 0;
        volatile bool _waitRxComplete;       // true = ciclo TX/RX terminato
        Thread Thr_FenmetecFinger;
        /// <summary>
        /// Holds the ID chosen by AddFingerprintStep1 for steps 2 and 3; 0 means no enrolment is in
        /// progress.
        /// </summary>
        int _newUserID = 0;
        int numchrsTmp = 0;
        #endregion global variables

        #region get/set Thread-safe
        /// <summary>
        /// Returns a copy of the buffer taken under the mutex, so bytes appended later by
        /// RxInterrupt do not change it.
        /// </summary>
        public string getRxBuffer()
        {
            mtx.WaitOne();
            string tmp = _rxBuffer.ToString();
            mtx.ReleaseMutex();
            return tmp;
        }
        /// <summary>
        /// Returns the data bytes of a reply that has a data packet. The length comes from header
        /// bytes 2 and 3 (high, low), and the data starts at index 9, after the 8-byte header and
        /// the packet's leading 0xF5; e.g. 0x00, 0x05 gives the 5 chars at indexes 9 to 13.
        /// </summary>
        public string getDataPacket()
        {
            string tmp = this.getRxBuffer();
            int datalen; string dataPacket;
            datalen = (((byte)tmp[2]) * 256 + (byte)tmp[3]);
            dataPacket = tmp.Substring(9, datalen);

            return dataPacket;
        }
        private void resetRxBuffer()
        {
            mtx.WaitOne();
            _rxBuffer.Length = 0;
            mtx.ReleaseMutex();
        }
        /// <summary>
        /// Appends each received byte as the char of the same value, so indexes into the buffer are
        /// byte offsets of the reply, and returns the new total length for comparison with
        /// _waitNBytes.
        /// </summary>
        private int addDataToRxBuffer(byte[] data)
        {
            int len;
            mtx.WaitOne();
            foreach (byte c in data) _rxBuffer.Append((char)c);
            len = _rxBuffer.Length;
            numchrsTmp = len;
            mtx.ReleaseMutex();
            return len; // numero di bytes nel rx buffer
        }
        private bool getRxOK()
        {
            mtx.WaitOne();
            bool tmp = _rxOK;
            mtx.ReleaseMutex();
            return tmp;
        }
        private void setRxOK(bool st)
        {
            mtx.WaitOne();
            _rxOK = st;
            mtx.ReleaseMutex();
        }
        private int getWaitNBytes()
        {
            mtx.WaitOne();
            int tmp = _waitNBytes;
            mtx.ReleaseMutex();
            return tmp;
        }
        private void setWaitNBytes(int nb)
        {
            mtx.WaitOne();
            _waitNBytes = nb;
            mtx.ReleaseMutex();
        }

        private bool getWaitRxComplete()
        {
            mtx.WaitOne();
            bool tmp = _waitRxComplete;
            mtx.ReleaseMutex();
            return tmp;
        }
        private void setWaitRxComplete(bool st)
        {
            mtx.WaitOne();
            _waitRxComplete = st;
            mtx.ReleaseMutex();
        }

        public int getNewUserId()
        {
            return _newUserID;
        }

        #endregion get/set Thread-safe

        /// <summary>
        /// Status codes read from byte 4 of a reply header by the AddFingerprintStep methods; those
        /// methods start from FP_COMM_TIMEOUT and keep it when no valid reply arrives or nothing is
        /// sent.
        /// </summary>
        public enum FP_STATUS
        {
            FP_ACK_SUCCESS = 0x00,             //Operation successful		
	        FP_ACK_FAIL    =0x01,             //Operation failed	
	        FP_ACK_FULL    =0x04,             // Fingerprint library is full
	        FP_ACK_NOUSER =0x05,             // No such user	
	        FP_ACK_USER_EXIST =0x07,             // User already exists
	        FP_ACK_TIMEOUT   =0x08,           //Acquisition timeout

	        FP_COMM_TIMEOUT  =0xFF,
        };

        /// <summary>
        /// Closes the port first, then sets _quit and joins the worker, which reads the flag at the
        /// top of its loop, about one 100 ms sleep later when idle.
        /// </summary>
        public void Quit()
        {
            Close();
            mtx.WaitOne();
            _quit = true;
            mtx.ReleaseMutex();
            Console.WriteLine("QUIT!");
            Thr_FenmetecFinger.Join();            
        }

        /// <summary>
        /// The worker is started before Init, since Init's commands are queued for the worker
        /// through _data and the worker opens the port on the first one.
        /// </summary>
        public _FenmetecFinger(string portName, int portSpeed, string minutiaPath)
        {
            _portName = portName;
            _portSpeed = portSpeed;
            _minutiaPath = minutiaPath;
            _data = "";
            _msRxTO = 0;
            _waitDataPacket = false;
            this.setWaitRxComplete(false);
            Thr_FenmetecFinger = new Thread(ThreadFenmetecFinger);
            Thr_FenmetecFinger.Start();
            Console.WriteLine("Start FenmetecFinger " + portName + "@" + portSpeed.ToString() + " - " + minutiaPath);
            Init();
        }

        public void Open()
        {
            mtx.WaitOne();
            try
            {
                ComPort.Open();
            }
            finally
            {
                mtx.ReleaseMutex();
            }
        }

        public bool isOpen()
        {
            return ComPort.IsOpen;
        }

        public void Close()
        {
            mtx.WaitOne();
            ComPort.Close();
            mtx.ReleaseMutex();
        }

        /// <summary>
        /// Sends a version query and two capture-timeout commands in turn; only the last result
        /// decides what is logged, and the method returns true in every case. On success it prints
        /// reply byte 3 as a digit: 48 + 3 gives '3'.
        /// </summary>
        private bool Init()
        {
            bool done;
            done = ModuleVersion();
            done = SetReadCaptureTimeout(3);
            done = SetReadCaptureTimeout(-1);
            if (!done)
            {
                System.Console.WriteLine("Init()) ReadCaptureTimeout() Error");
            }
            else
            {
                System.Console.WriteLine("Init()) ReadCaptureTimeout(): " + Convert.ToChar(48 + getRxBuffer()[3]).ToString());
            }
            return true;
        }

        /// <summary>
        /// Builds the 5-byte payload cmd, p1, p2, p3, 0; Latin-1 keeps each byte as one char of the
        /// same value, so the worker's framing and checksum see the same numbers.
        /// </summary>
        private bool TxRxCmd(byte cmd, byte p1, byte p2, byte p3, int msRxTO, bool waitDataPacket)
        {
            byte[] txbuff = { cmd, p1, p2, p3, 0 };

            return TxRxData(Latin1.GetString(txbuff, 0, 5), msRxTO, waitDataPacket);
        }

        /// <summary>
        /// Sends the command header in fast mode (timeout 0, so the worker waits for no reply),
        /// then sends dataPacket as a second payload, which the worker frames the same way, and
        /// returns the result of that second exchange.
        /// </summary>
        private bool TxRxCmd(byte cmd, byte p1, byte p2, byte p3, string dataPacket, int msRxTO, bool waitDataPacket)
        {
            TxRxCmd(cmd, p1, p2, p3, 0, false);
            return TxRxData(dataPacket, msRxTO, waitDataPacket);
        }

        /// <summary>
        /// Hands the payload to the worker and blocks until the worker sets _waitRxComplete or the
        /// outer limit expires, pumping Windows messages between 10 ms sleeps so a UI caller keeps
        /// responding. The result is _rxOK as it stands at that moment, however the wait ended.
        /// </summary>
        private bool TxRxData(string data, int msRxTO, bool waitDataPacket)
        {
            // Cleared before the payload is published, so a completion flag left from the previous
            // command cannot end this wait.
            this.setWaitRxComplete(false);
            mtx.WaitOne();
            _data = data;        // Salva dati da inviare
            _msRxTO = msRxTO;        // Salva TimeOut
            _waitDataPacket = waitDataPacket;        // Attende il DataPacket
            mtx.ReleaseMutex();
            ND_PerfCounter timer = new ND_PerfCounter();
            long timeout;
            bool iTO;
            // The outer limit is five times the reply timeout given to the worker, longer than the
            // worker's header and data-packet waits of RxTO each: 2500 gives 12500, and fast mode
            // uses 500.
            if (msRxTO > 0) timeout = msRxTO * 5; else timeout = 500;
            long prec = timer.GetTimer();
            iTO = false;
            while (!this.getWaitRxComplete() && !iTO)
            {
                iTO = timer.Timeout(prec, timeout);
                Application.DoEvents();
                Thread.Sleep(10);
            }
            return getRxOK(); // true = risposta ricevuta OK
        }

        //Reading Data function for SerialPort
        public void RxInterrupt(object sender, SerialDataReceivedEventArgs e)
        {
            // Runs on the port's event thread. It reads whatever is pending, appends it, and sets
            // _rxOK once the buffer holds at least _waitNBytes bytes; it never clears _rxOK
            // itself.
            if (ComPort.IsOpen)
            {
                int rxBytesToRead = ComPort.BytesToRead;
                byte[] rxBuffer = new byte[rxBytesToRead];
                ComPort.Read(rxBuffer, 0, rxBytesToRead);
                int rxBufferBytesCount = addDataToRxBuffer(rxBuffer);
                if (rxBufferBytesCount >= this.getWaitNBytes())
                {
                    this.setRxOK(true);
                    System.Console.WriteLine("RxInt: Attesi " + getWaitNBytes().ToString() + " Ricevuti " + rxBufferBytesCount.ToString());
                }
            }
        }

        /// <summary>
        /// Prepares for a new command: empties the buffer, clears _rxOK and sets the byte target to
        /// 0.
        /// </summary>
        private void ClearRxBuffer()
        {
            this.resetRxBuffer();
            this.setRxOK(false);
            this.setWaitNBytes(0);
        }

        /// <summary>
        /// Worker loop polling every 100 ms. Each pass copies the quit flag and takes any pending
        /// payload under the mutex, then frames and sends it, waits for the header and the optional
        /// data packet, and sets _waitRxComplete so TxRxData can return.
        /// </summary>
        private void ThreadFenmetecFinger()
        {
            ComPort = new SerialPort(_portName, _portSpeed, Parity.None, 8, StopBits.One);
            ComPort.Handshake = Handshake.None;
            ComPort.Encoding = Latin1;
            ComPort.DataReceived += new SerialDataReceivedEventHandler(RxInterrupt);

            ND_PerfCounter timer = new ND_PerfCounter();
            string txbuff = "";
            long RxTO = 0;
            bool waitDatapacket = false;

            bool NEW_TX = false;            // segnala che e' stato ricevuto un nuovo comando da inviare

            while (true) //!quit
            {
                mtx.WaitOne();
                bool quit = _quit;
                // An empty _data means there is nothing to send; emptying it after the copy keeps
                // the same command from being sent twice.
                if (_data.Count() > 0)
                {
                    txbuff = _data;
                    _data = "";
                    RxTO = _msRxTO;
                    waitDatapacket = _waitDataPacket;
                    NEW_TX = true;
                }
                mtx.ReleaseMutex();
                if (quit) return;

                if (NEW_TX)
                {
                    NEW_TX = false;

                    string sData = "";
                    this.ClearRxBuffer();
                    // For the payload 26 00 00 00 00 the frame is F5 26 00 00 00 00 26 F5, since
                    // the XOR of the payload bytes is 0x26.
                    sData = sData + (char)0xF5;
                    byte CHK = 0;
                    for (int i = 0; i < txbuff.Length; i++)
                    {
                        CHK = (byte)(CHK ^ txbuff[i]);
                        sData = sData + txbuff[i];
                    }
                    sData = sData + (char)CHK;
                    sData = sData + (char)0xF5;

                    // The port is opened here on the first command and again after any close; a
                    // failed open is swallowed and the frame is not sent.
                    if (!ComPort.IsOpen)
                    {
                        try
                        {
                            mtx.WaitOne();
                            ComPort.Open();
                        }
                        catch
                        {
                        }
                        finally
                        {
                            mtx.ReleaseMutex();
                        }
                    }

                    if (ComPort.IsOpen)
                    {
                        Char[] txData = sData.ToCharArray();
                        // Writing a char array goes through the port's Latin-1 encoding, so each
                        // char leaves as one byte of the same value.
                        ComPort.Write(txData, 0, sData.Length);

                        if (RxTO == 0) // Se TO=0, modalita veloce, non aspetto copmletamento del RX
                        {
                            // In fast mode _rxOK is set without reading anything, so the caller's
                            // true means only that the frame was written.
                            this.setRxOK(true);
                        }
                        else
                        {
                            // Attesa DataHead
                            System.Console.WriteLine("Attesa DataHead: 8 caratteri");
                            // A reply header is 8 bytes with the same frame layout as a command.
                            this.setWaitNBytes(8);

                            bool wPacket = false;
                            long n0;
                            n0 = timer.GetTimer();
                            while (!timer.Timeout(n0, RxTO) && (!getRxOK())) Thread.Sleep(10);

                            if (getRxOK()) //  i Dati ci sono -> attendere il datapacket se richiesto
                            {
                                string RxData = getRxBuffer();
                                // errStatus is true when the header is well formed: 0xF5 at both
                                // ends and byte 6 equal to the XOR of bytes 1 to 5.
                                bool errStatus = RxData[0] == (char)0xF5 && RxData[7] == (char)0xF5 && (RxData[1] ^ RxData[2] ^ RxData[3] ^ RxData[4] ^ RxData[5]) == RxData[6];
                                if (!errStatus)
                                {
                                    this.setRxOK(false);
                                    System.Console.WriteLine("CHK Error");
                                }
                                else
                                {
                                    if (waitDatapacket && !wPacket)
                                    {
                                        wPacket = true;
                                        int iDataLen, i;
                                        // The data length comes from header bytes 2 and 3, high
                                        // then low; the packet wraps the data in 0xF5, checksum
                                        // and 0xF5, so 0x01, 0x04 gives 8 + 260 + 3 = 271 bytes to
                                        // wait for.
                                        iDataLen = ((RxData[2] * 256) + RxData[3]);
                                        System.Console.WriteLine("Attesa Datapacket: " + iDataLen.ToString() + " + 11 caratteri = " + (iDataLen + 11).ToString());

                                        this.setWaitNBytes(8 + iDataLen + 3);

                                        if (!(RxData.Length >= getWaitNBytes()))
                                        {
                                            // Clearing the flag, unless the buffer already holds the
                                            // full expected length, makes the next wait last until
                                            // RxInterrupt sees it.
                                            mtx.WaitOne();
                                            _rxOK = _rxBuffer.Length >= _waitNBytes;
                                            mtx.ReleaseMutex();

                                            n0 = timer.GetTimer();
                                            while (!timer.Timeout(n0, RxTO) && (!getRxOK())) Thread.Sleep(10);
                                        }
                                        if (getRxOK()) // i Dati ci sono -> attendere il datapacket se richiesto
                                        {
                                            RxData = getRxBuffer();

                                            byte bCheck = 0;

                                            // The checksum covers the data bytes, from index 9
                                            // (after the packet's leading 0xF5) up to the checksum
                                            // byte at Length - 2.
                                            for (i = 9; i < RxData.Length - 2; i++)
                                            {
                                                bCheck = (byte)(bCheck ^ RxData[i]);
                                            }
                                            if (bCheck != RxData[RxData.Length - 2])
                                            {
                                                this.setRxOK(false);
                                                System.Console.WriteLine("DataPacket CHK Error");
                                            }
                                        }


                                    }
                                }
                            }
                            else
                            {
                                // With no header within RxTO, the port is reopened before the next
                                // command and _rxOK stays false, so the caller gets false; if it
                                // fails to open, the next command tries again.
                                try
                                {
                                    mtx.WaitOne();
                                    ComPort.Close();
                                    ComPort.Open();
                                }
                                catch
                                {
                                }
                                finally
                                {
                                    mtx.ReleaseMutex();
                                }
                            }
                        }
                    }
                    else
                    {
                        Thread.Sleep(5);
                    }
                    // Set on every pass that took a command, whether or not the send and the
                    // checks succeeded; this is what ends the wait in TxRxData.
                    this.setWaitRxComplete(true);
                }
                Thread.Sleep(100);
            }
        }

        /// <summary>
        /// First enrolment step: picks a free user ID from the module's list, sends command 0x01
        /// with that ID and the privilege, and returns the reply's status byte. Any result other
        /// than FP_ACK_SUCCESS resets _newUserID to 0, which makes steps 2 and 3 return
        /// FP_COMM_TIMEOUT without sending.
        /// </summary>
        public byte AddFingerprintStep1(byte userPrivilege)
        {
            byte st = (byte)FP_STATUS.FP_COMM_TIMEOUT;

            _newUserID = 0; //nuovo user ID stimato
            List<int> usersID = new List<int>();
            if (GetAllUsersID(ref usersID) != -1)
            {
                int n_users = usersID.Count();
                // Takes the first gap in a list read as ascending from 1: IDs 1, 2, 5 give 3 at
                // index 2. With no gap the next ID follows (1, 2, 3 give 4), an empty list gives
                // 1, and 4095 IDs with no gap leave 0, so nothing is sent.
                for (int nu = 0; nu < n_users; nu++) if (usersID[nu] > nu + 1)
                    {
                        _newUserID = nu + 1;
                        break;
                    }

                if ((_newUserID == 0) && (n_users < 4095))
                {
                    _newUserID = n_users + 1;
                }
                if (_newUserID != 0)
                {
                    // The ID goes out high byte then low byte: 300 is sent as 0x01, 0x2C.
                    if (TxRxCmd(0x01, (byte)(_newUserID >> 8), (byte)_newUserID, userPrivilege, 2500, false))
                    {
                        string rxdata = getRxBuffer();
                        st = (byte)rxdata[4];
                    }
                }
            }

            //Se fallisce -> TO, reset newUserID
            if (st == (byte)FP_STATUS.FP_ACK_SUCCESS)
            {
                //OK continua il processo di registrazione
            }
            else
            {
                _newUserID = 0;
                
            }
            
            return st;
        }

        /// <summary>
        /// Works like step 1 but with command 0x02 and the ID kept from step 1; it sends nothing
        /// while _newUserID is 0.
        /// </summary>
        public byte AddFingerprintStep2(byte userPrivilege)
        {
            byte st = (byte)FP_STATUS.FP_COMM_TIMEOUT;
            if (_newUserID != 0)
            {
                //Deve esserci il nuovo user ID stimato
                if (TxRxCmd(0x02, (byte)(_newUserID >> 8), (byte)_newUserID, userPrivilege, 2500, false))
                {
                    string rxdata = getRxBuffer();
                    st = (byte)rxdata[4];
                }

                // Se fallisce setta newUserID a zero
                // Se fallisce -> TO, reset newUserID
            }
            if (st != (byte)FP_STATUS.FP_ACK_SUCCESS)
            {
                _newUserID = 0;
            }
            return st;
        }

        /// <summary>
        /// Third step with command 0x03; like step 2 it needs the ID from the earlier steps and
        /// clears it on any failure.
        /// </summary>
        public byte AddFingerprintStep3(byte userPrivilege)
        {
            byte st = (byte)FP_STATUS.FP_COMM_TIMEOUT;
            if (_newUserID != 0)
            {
                if (TxRxCmd(0x03, (byte)(_newUserID >> 8), (byte)_newUserID, userPrivilege, 2500, false))
                {
                    string rxdata = getRxBuffer();
                    st = (byte)rxdata[4];
                }
            

                // Se fallisce setta newUserID a zero
                // Se fallisce -> TO, reset newUserID
            }
            if (st != (byte)FP_STATUS.FP_ACK_SUCCESS)
            {
                _newUserID = 0;
            }
            return st;
        }

        public bool DeleteAllUsers()
        {
            return TxRxCmd(0x05, 0x00, 0x00, 0x00, 500, false);
        }

        private bool GetTotalUsersNum()
        {
            return TxRxCmd(0x09, 0x00, 0x00, 0x00, 500, false);
        }

        private bool UserPrivilege(int userID)
        {
            return TxRxCmd(0x0A, (byte)(userID >> 8), (byte)userID, 0x00, 500, false);
        }

        public bool FingerPresent()
        {
            return TxRxCmd(0x0C, 0x00, 0x00, 0x00, 5000, false);
        }

        public bool ModuleVersion()
        {
            return TxRxCmd(0x26, 0x00, 0x00, 0x00, 1000, true);
        }

        /// <summary>
        /// Reads the module's user table through command 0x2B with a data packet. The count is at
        /// indexes 9 and 10, then each entry takes three bytes from index 11, the first two being
        /// the ID (high, low). IDs are appended to usersList without clearing it, and the return
        /// value is the list's new size, or -1 when the exchange fails.
        /// </summary>
        public int GetAllUsersID(ref List<int> usersList)
        {
            int n_users = -1;        // false
            if (TxRxCmd(0x2B, 0x00, 0x00, 0x00, 2500, true))
            {
                string rxdata = getRxBuffer();
                // UserID possono essere da 0 a 4095
                n_users = ((byte)rxdata[9]) * 256 + (byte)rxdata[10];
                System.Console.WriteLine("GetAllUsersID# :" + n_users.ToString());
                for (int i = 0; i < n_users; i++)
                {
                    int UserID = ((byte)rxdata[11 + i * 3]) * 256 + (byte)rxdata[12 + i * 3];
                    usersList.Add(UserID);
                    System.Console.Write(UserID.ToString() + " ");
                }
                System.Console.WriteLine("");
                n_users = usersList.Count();
            }
            return n_users;
        }

        private bool SetReadAddMode(int mode)
        {
            if (mode == -1) return TxRxCmd(0x2d, 0x00, 0x00, 0x01, 500, false);
            else return TxRxCmd(0x2d, 0x00, (byte)mode, 0x00, 500, false);
        }

        /// <summary>
        /// A value of -1 sends p3 = 1 with p2 zero; any other value goes into p2 as one byte, so
        /// only its low 8 bits are sent.
        /// </summary>
        private bool SetReadCaptureTimeout(int to) // in seconds
        {
            if (to == -1) return TxRxCmd(0x2e, 0x00, 0x00, 0x01, 500, false);
            else return TxRxCmd(0x2e, 0x00, (byte)to, 0x00, 500, false);
        }

        /// <summary>
        /// Requests one user's stored eigenvalue with command 0x31 and copies the reply's bytes
        /// from index 12 up to the packet checksum into eigenvalue, which must be large enough to
        /// hold them. The count returned is the buffer length minus 14: 8 header bytes, the
        /// packet's leading 0xF5 and three data bytes before index 12, then the checksum and 0xF5.
        /// Returns 0 when the exchange fails.
        /// </summary>
        public int UploadSpecEigenvalue(int userID, ref byte[] eigenvalue)
        {
            int minutiaeByteCount = 0;
            if (TxRxCmd(0x31, (byte)(userID >> 8), (byte)userID, 0x00, 2000, true))
            {
                string rxdata = getRxBuffer();
                for (int i = 12; i < rxdata.Length - 2; i++)
                {
                    eigenvalue[i - 12] = (byte)rxdata[i];
                }
                minutiaeByteCount = rxdata.Length - 14;
            }
            return minutiaeByteCount;
        }

        /// <summary>
        /// Builds a payload of ID high, ID low, privilege and the eigenvalue, puts its length in p1
        /// and p2 of command 0x41, and sends both through the two-stage TxRxCmd; e.g. a 498-char
        /// eigenvalue gives DataLen 501, sent as 0x01, 0xF5.
        /// </summary>
        private bool DownloadSpecEigenvalue(int userID, int userPriv, string eigenvalue)
        {
            string txbuff = "";
            txbuff = txbuff + (char)(byte)(userID >> 8);
            txbuff = txbuff + (char)(byte)userID;
            txbuff = txbuff + (char)(byte)userPriv;
            txbuff = txbuff + eigenvalue;
            int DataLen = 3 + eigenvalue.Length;
            return TxRxCmd(0x41, (byte)(DataLen >> 8), (byte)DataLen, 0x00, txbuff, 2000, false);
        }


        private int RegisteredUsersNum()
        {
            return 0;
        }

        /// <summary>
        /// Writes the first dimension bytes to the minutia folder and names the file after the ID
        /// as four upper-case hex digits: ID 26 becomes 001A.eig. FileMode.Create replaces any
        /// existing file.
        /// </summary>
        public void SaveEigenvalue(int userID, byte[] eigenvalue, int dimension)
        {
            string userFilename = _minutiaPath + "/" + String.Format("{0:X4}", userID) + ".eig";
            using (BinaryWriter bw = new BinaryWriter(File.Open(userFilename, FileMode.Create)))
            {
                bw.Write(eigenvalue, 0, dimension);
            }
        }

        /// <summary>
        /// Reads a file saved by SaveEigenvalue in full and turns it into a Latin-1 string, one
        /// char per byte, the form DownloadSpecEigenvalue sends. A missing file returns false and
        /// leaves eigenvalue unchanged.
        /// </summary>
        private bool LoadEigenvalue(int userID, ref string eigenvalue)
        {
            bool loaded = false;
            string filename = _minutiaPath + "/" + String.Format("{0:X4}", userID) + ".eig";
            if (File.Exists(filename))
            {
                FileInfo f = new FileInfo(filename);
                int dimension = (int)f.Length;
                using (BinaryReader br = new BinaryReader(File.Open(filename, FileMode.Open)))
                {
                    eigenvalue = Latin1.GetString(br.ReadBytes(dimension));
                }
                loaded = true;
            }
            return loaded;
        }

        private int BackupAllUsers()
        {
            return 0;
        }

        private int RestoreAllUsers()
        {
            return 0;
        }

    }
}
