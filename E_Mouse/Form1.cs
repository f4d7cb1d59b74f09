/*
 * Drives a fingerprint reader on a serial port and watches a distributor reached by IP, all from
 * one window. The reader object is built in Load from the stored COM port, the port speed and a
 * UNC path made of the IP and the share path. It is rebuilt whenever the port or the IP is changed
 * from the settings menu. A half-second timer detects the reader, then pings the distributor and
 * checks its shared folder on each tick. Enrollment takes three button presses tracked by
 * lblNumFase, and its last step raises a flag that the timer clears once 0001.eig is gone from the
 * share.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Net.NetworkInformation;
using System.Text;
using System.IO;
using System.IO.Ports;
using System.Windows.Forms;

namespace E_Mouse
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Reassigned on each port or IP change, so handlers always work with the most recent
        /// instance.
        /// </summary>
        private _FenmetecFinger FenmetecFinger;
        private _Config Config = new _Config();
        /// <summary>
        /// Set once the reader answers a version query. Only a COM port change resets it, so after
        /// detection the timer stops querying the module.
        /// </summary>
        private bool deviceConnected  = false;
        /// <summary>
        /// True after a successful ping with the share present. While it is true, a failed ping is
        /// absorbed until disconnectCounter passes 3.
        /// </summary>
        private bool distribConnected = false;
        /// <summary>
        /// Consecutive failed pings since the last success; reset to 0 on every successful ping.
        /// </summary>
        private int disconnectCounter = 0;
        /// <summary>
        /// Set after phase 3 saves a template, and cleared by the timer once 0001.eig is no longer
        /// on the share.
        /// </summary>
        private bool trasferimentoFileInCorso = false;

        public Form1()
        {
            InitializeComponent();
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            this.Text += " - V." + Application.ProductVersion;
            // The share path is built as two backslashes, then the IP, then DistribPath, the same
            // form the timer tests with Directory.Exists.
            FenmetecFinger = new _FenmetecFinger("COM" + Config.ComPortNum, Config.ComPortSpeed, @"\\" + Config.DistribIp + Config.DistribPath);
            MenuStripItemImpostazioni_ModificaIP_txtIP.Text = Config.DistribIp;
            // Fills the port menu and checks the entry for the stored port.
            UpdateComPortList();
            // The timer starts last, so its first tick, 500 ms later, finds the reader object
            // already built.
            tmrDetect.Enabled = true;
        }

        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Stops the timer before shutting the reader, so no tick talks to it during close.
            tmrDetect.Enabled = false;
            FenmetecFinger.Quit();
        }

        private void btnVerifica_Click(object sender, EventArgs e)
        {
            // Both buttons stay disabled while the reader works, so a second click can't start
            // another exchange. They are re-enabled at the end whatever the result.
            btnRegistra.Enabled = false;
            btnVerifica.Enabled = false;
            lblEsito.Text = "Acquisizione in corso ...";
            lblEsito.BackColor = Color.Yellow;
            pictureBox1.Enabled = true;

            if (FenmetecFinger.FingerPresent())
            {
                string RxBuffer = FenmetecFinger.getRxBuffer();

                // The user id is big-endian in bytes 2 and 3: bytes 0x01 and 0x02 give 1*256+2 =
                // 258. A value of 0 means no match.
                int userId = ((byte)RxBuffer[2] * 256) + ((byte)RxBuffer[3]);
                if (userId > 0)
                {
                    lblEsito.Text = "Impronta riconosciuta " + userId.ToString() ;
                    lblEsito.BackColor = Color.Lime ;
                }
                else
                {
                    // With no id, byte 4 tells an unknown finger apart from an invalid capture.
                    if (RxBuffer[4] == (byte)_FenmetecFinger.FP_STATUS.FP_ACK_NOUSER)
                    {
                        lblEsito.Text = "Impronta sconosciuta" ;
                        lblEsito.BackColor = Color.OrangeRed ;
                    }
                    else
                    {
                        lblEsito.Text = "Acquisizione non valida" ;
                        lblEsito.BackColor = Color.Red ;
                    }
                }
            }

            pictureBox1.Enabled = false ;
            // Reloads the designer image to reset the picture box after the scan.
            ComponentResourceManager resources = new ComponentResourceManager(typeof(Form1));
            pictureBox1.Image = (Image)resources.GetObject("pictureBox1.Image");
            btnRegistra.Enabled = true ;
            btnVerifica.Enabled = true ;
        }

        private void btnRegistra_Click(object sender, EventArgs e)
        {
            btnRegistra.Enabled = false;
            btnVerifica.Enabled = false;
            bool regGood = false;
            lblEsito.Text = "Acquisizione in corso ...";
            lblEsito.BackColor = Color.Yellow;
            pictureBox1.Enabled = true;

            // FASE 1 di 3
            Byte Retval = 1;
            // The current phase lives only in the label text, which starts at 1 and is set to 1, 2
            // or 3 below. Any value other than 1 or 2 takes the last branch.
            int faseProg = Convert.ToInt16(lblNumFase.Text);
            if (faseProg == 1)
            {
                Console.WriteLine("DeleteAllUsers()");
                // All three steps then enroll under id 1.
                FenmetecFinger.DeleteAllUsers();                 // cancella tutti gli utenti registrati
                Retval = FenmetecFinger.AddFingerprintStep1(1);  // registrazione impronta

                if (Retval == (byte)_FenmetecFinger.FP_STATUS.FP_ACK_SUCCESS)
                {
                    /* Imposta la fase 2 */
                    regGood = true;
                    lblNumFase.Text = "2";
                    lblEsito.Text = "Fase 1 di 3 OK. Procedere con la scansione";
                }
            }
            else if (faseProg == 2)
            {
                Retval = FenmetecFinger.AddFingerprintStep2(1);  // registrazione impronta
                if (Retval == (byte)_FenmetecFinger.FP_STATUS.FP_ACK_SUCCESS)
                {
                    /* Imposta la fase 3 */
                    regGood = true;
                    lblNumFase.Text = "3";
                    lblEsito.Text = "Fase 2 di 3 OK. Procedere con la scansione";
                }
            }
            else
            {
                Retval = FenmetecFinger.AddFingerprintStep3(1);  // registrazione impronta
                if (Retval == (byte)_FenmetecFinger.FP_STATUS.FP_ACK_SUCCESS)
                {
                    lblEsito.Text = "Impronta registrata. Trasferimento in corso ...";
                    // The new user's template is read into a 512-byte buffer. A positive return is
                    // its length, and that length is what SaveEigenvalue receives.
                    int userid = FenmetecFinger.getNewUserId();
                    Byte[] buffer = new Byte[512];
                    int ret = FenmetecFinger.UploadSpecEigenvalue(userid, ref buffer);
                    if (ret > 0)
                    {
                        FenmetecFinger.SaveEigenvalue(1, buffer, ret);
                        regGood = true;
                        lblNumFase.Text = "1";
                        // Completion is reported later by the timer tick, not here.
                        trasferimentoFileInCorso = true;
                    }
                }
            }

            // Any step that doesn't succeed sends the next press back to phase 1 and shows the
            // status code as a plain number.
            if (regGood == false)
            {
                /* Imposta la fase 1 */
                lblNumFase.Text = "1";
                lblEsito.Text = string.Format("Errore registrazione ({0:0}). Ripetere", Retval);
                lblEsito.BackColor = Color.Red;
            }

            pictureBox1.Enabled = false;
            btnRegistra.Enabled = true;
            btnVerifica.Enabled = true;
        }


        private void tmrDetect_Tick(object sender, EventArgs e)
        {
            // The timer is paused while the body runs and restarted at the end, so the 500 ms
            // interval counts from when the work finishes.
            tmrDetect.Enabled = false ;
            
            if (!deviceConnected)
            {
                // getDataPacket then supplies the text shown next to the port.
                if (FenmetecFinger.ModuleVersion())
                {
                    deviceConnected = true;
                    lblStatoConnessione.BackColor = Color.Lime;
                    lblStatoConnessione.Text = "COM" + Config.ComPortNum.ToString() + " - Dispositivo rilevato - " + FenmetecFinger.getDataPacket();
                    btnRegistra.Enabled = true;
                    btnVerifica.Enabled = true;
                }
                else
                {
                    lblStatoConnessione.BackColor = Color.Red;
                    // Port 0 is what the None menu choice stores.
                    if (Config.ComPortNum == 0) lblStatoConnessione.Text = "Porta seriale non impostata";
                    else lblStatoConnessione.Text = "COM" + Config.ComPortNum.ToString() + " - Dispositivo non rilevato";
                }
            }

            Ping myPing = new Ping();
            PingOptions options = new PingOptions();
            options.DontFragment = true;
            // A 32-byte ASCII payload, sent with DontFragment set.
            string data = "12345678901234567890123456789012";
            byte[] buffer = Encoding.ASCII.GetBytes(data);
            int timeout = 120;
            // This call blocks the UI thread for up to 120 ms. A ping that throws counts as failed.
            PingReply reply = null;
            try
            {
                reply = myPing.Send(Config.DistribIp, timeout, buffer, options);
            }
            catch (PingException)
            {
            }
            myPing.Dispose();
            if (reply != null && reply.Status == IPStatus.Success)
            {
                disconnectCounter = 0;
                // A reply alone isn't enough: the share folder must exist too. Otherwise the label
                // turns orange and distribConnected keeps its previous value.
                if (Directory.Exists(@"\\" + Config.DistribIp + Config.DistribPath))
                {
                    distribConnected = true;
                    lblStatoDistrib.BackColor = Color.Lime;
                    lblStatoDistrib.Text = Config.DistribIp + " - Distributore collegato";

                    // Controlla tx file
                    if (trasferimentoFileInCorso == true)
                    {
                        // The transfer counts as done when 0001.eig is absent from the share.
                        if (File.Exists(@"\\" + Config.DistribIp + Config.DistribPath + "\\0001.eig") == false)
                        {
                            lblEsito.BackColor = Color.Lime;
                            lblEsito.Text = "Nuova impronta trasferita";
                            trasferimentoFileInCorso = false;
                        }
                    }
                }
                else
                {
                    lblStatoDistrib.BackColor = Color.Orange;
                    lblStatoDistrib.Text = "Cartella condivisa non trovata";
                }
            } else
            {
                // Short-circuit: if the distributor was never connected, the label turns red at
                // once and the counter is left alone. If it was connected, failures raise the
                // counter to 1, 2 and 3 silently, and the fourth consecutive failure (4 > 3) marks
                // it lost.
                if (!distribConnected || (++disconnectCounter > 3))
                {
                    distribConnected = false;
                    lblStatoDistrib.BackColor = Color.Red;
                    lblStatoDistrib.Text = Config.DistribIp + " - Distributore non rilevato";
                }
            }

            tmrDetect.Enabled = true ;
        }

        private void UpdateComPortList()
        {
            // Populate menu with a list of COM ports currently available
            MenuStripItemImpostazioni_ModificaCOM.DropDownItems.Clear();
            // Index 0 always holds None, and the click handler tells it apart from real ports by
            // this position.
            MenuStripItemImpostazioni_ModificaCOM.DropDownItems.Add("None");
            MenuStripItemImpostazioni_ModificaCOM.DropDownItems[0].Click += MenuStripItemImpostazioni_ModificaCOM_Click;
            // The Clear above also drops the designer's combo box item, so the menu holds only
            // None and the ports found now.
            string[] ArrayComPortsNames = SerialPort.GetPortNames();
            for (int i = 0 ; i < ArrayComPortsNames.Count() ; i++)
            {
                MenuStripItemImpostazioni_ModificaCOM.DropDownItems.Add(ArrayComPortsNames[i]) ;
                MenuStripItemImpostazioni_ModificaCOM.DropDownItems[MenuStripItemImpostazioni_ModificaCOM.DropDownItems.Count-1].Click += MenuStripItemImpostazioni_ModificaCOM_Click;
            }

            foreach (ToolStripMenuItem item in MenuStripItemImpostazioni_ModificaCOM.DropDownItems.OfType<ToolStripMenuItem>())
            {
                // A stored port of 0 matches no entry, so nothing is checked when None is in use.
                if (item.Text == "COM" + Config.ComPortNum.ToString())
                {
                    item.Checked = true;
                }
            }
        }

        private void MenuStripItemImpostazioni_ModificaCOM_Click(object sender, EventArgs e)
        {
            FenmetecFinger.Close();
            // Zeroed before parsing, so choosing None leaves 0 stored.
            Config.ComPortNum = 0; // Deselect com port
            if (FenmetecFinger != null) FenmetecFinger.Quit();
            if (sender != MenuStripItemImpostazioni_ModificaCOM.DropDownItems[0]) // Altrimenti è stata scelta l'opzione "None"
            {
                // Menu item text has the form COMn, and Substring(3) keeps n: COM12 gives 12.
                Config.ComPortNum = Convert.ToByte(sender.ToString().Substring(3));
            }
            // With "None" the link goes to COM0, where no reader answers, so the old port stays unused.
            FenmetecFinger = new _FenmetecFinger("COM" + Config.ComPortNum, Config.ComPortSpeed, @"\\" + Config.DistribIp + Config.DistribPath);
            // Lets the next tick query the new port.
            deviceConnected = false;
            // Written to the registry so the next Load uses it.
            Config.RegKeyApp.SetValue("ComPortNum", Config.ComPortNum);
            Config.RegKeyApp.Flush();
        }


        private void MenuStripItemImpostazioni_ModificaIP_txtIP_Leave(object sender, EventArgs e)
        {
        }

        private void MenuStripItemImpostazioni_ModificaIP_DropDownClosed(object sender, EventArgs e)
        {
            try
            {
                // Parse throws on text that isn't an address. The catch then restores the stored
                // IP, and nothing is saved or rebuilt.
                System.Net.IPAddress.Parse(MenuStripItemImpostazioni_ModificaIP_txtIP.Text);
                Config.DistribIp = MenuStripItemImpostazioni_ModificaIP_txtIP.Text;
                Config.RegKeyApp.SetValue("DistribIp", Config.DistribIp);
                Config.RegKeyApp.Flush();
                if (FenmetecFinger != null) FenmetecFinger.Quit();
                // Rebuilt because the share path handed to the reader includes the IP.
                FenmetecFinger = new _FenmetecFinger("COM" + Config.ComPortNum, Config.ComPortSpeed, @"\\" + Config.DistribIp + Config.DistribPath);
            }
            catch
            {
                // Reripristina IP precedente
                MenuStripItemImpostazioni_ModificaIP_txtIP.Text = Config.DistribIp;
            }
        }

        private void MenuStripItemImpostazioni_ModificaCOM_DropDownOpening(object sender, EventArgs e)
        {
            // Refreshed on every opening, so ports plugged in since startup appear.
            UpdateComPortList();
        }
    }
}
