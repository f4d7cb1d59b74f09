/*
 * Drives Form1 through its own window from xUnit. The settings are written to
 * HKEY_CURRENT_USER\Software\E_Mouse, the fingerprint reader is served by the SerialPort class on
 * COM3, and a local folder stands as the distributor's share. The constructor prepares the
 * registry, the folder and an empty finger file. Each test then calls Open, presses buttons or
 * menu items and reads label texts, pumping messages with Pump or WaitFor where Form1 updates on
 * its timer. Dispose closes any open form, restores the default reader port and removes the folder
 * and the finger file.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

// Each test opens its own Form1, with its timer and reader link: one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace E_Mouse.Tests
{
    // Form1 as the program joins it: settings in the registry, the reader stand-in on COM3, the
    // distributor's folder at \\127.0.0.1\E_Mouse_Tests.
    public class Form1Tests : IDisposable
    {
        const string TestPath = @"\E_Mouse_Tests";
        const string Share = @"\\127.0.0.1" + TestPath;
        RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\E_Mouse");
        /// <summary>
        /// GetTempFileName creates the file empty, and SerialPort.Capture treats an empty file as
        /// no finger, so nothing is on the sensor until Finger writes to it.
        /// </summary>
        string fingerFile = Path.GetTempFileName();
        Form1 form;

        public Form1Tests()
        {
            key.SetValue("DistribIp", "127.0.0.1");
            key.SetValue("DistribPath", TestPath);
            Directory.CreateDirectory(Share);
            // SerialPort reads READER_FINGER at every capture, so later writes to this file count
            // from the next scan without reopening the port.
            Environment.SetEnvironmentVariable("READER_FINGER", fingerFile);
        }

        public void Dispose()
        {
            // Close_StopsTheTimerAndEndsTheWorker closes the form itself and then sets form to
            // null, so the form is not closed twice.
            if (form != null) Close();
            // Tests that move the reader to COM4 must not carry that into later tests; with the
            // variable null, SerialPort falls back to COM3.
            Environment.SetEnvironmentVariable("READER_PORT", null);
            if (Directory.Exists(Share)) Directory.Delete(Share, true);
            File.Delete(fingerFile);
        }

        void Open(int comPort)
        {
            // Stored as text, which _Config reads back through Convert.ToByte. A value of 3
            // selects the reader's port, 5 a port whose Open throws, and 0 no port.
            key.SetValue("ComPortNum", comPort.ToString());
            form = new Form1();
            form.Show();
        }

        // Mono's Close leaves the menus' text and combo boxes undisposed, and their finalizers
        // crash the runner, so they are disposed here first.
        void Close()
        {
            // Item 0 of the IP menu is the box that TypeIp fills.
            Menu("MenuStripItemImpostazioni_ModificaIP").DropDownItems[0].Dispose();
            ((ToolStripItem)Field(form, "MenuStripItemImpostazioni_ModificaCOM_cmbCOM")).Dispose();
            form.Close();
        }

        // The finger on the reader's sensor; empty means none.
        void Finger(string print)
        {
            File.WriteAllText(fingerFile, print);
        }

        Control Item(string name)
        {
            // Looks up a direct child control by its Name, and gives null if the form has none by
            // that name.
            return form.Controls[name];
        }

        ToolStripMenuItem Menu(string name)
        {
            // Items[0] is the first entry of the form's main menu strip; the named item is taken
            // from its drop-down.
            return (ToolStripMenuItem)((ToolStripMenuItem)form.MainMenuStrip.Items[0]).DropDownItems[name];
        }

        object Field(object owner, string name)
        {
            // Reads a private instance field by reflection. A wrong name makes GetField return
            // null, and GetValue then throws NullReferenceException.
            return owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        // Runs the window's messages, and so its timer ticks, for ms or until done.
        void Pump(int ms, Func<bool> done)
        {
            Stopwatch sw = Stopwatch.StartNew();
            // done is checked before each DoEvents, so a condition already met returns at once.
            // The 20 ms sleep keeps the loop from spinning between timer ticks.
            while (!done() && sw.ElapsedMilliseconds < ms)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        void WaitFor(string label, string text)
        {
            Pump(15000, () => Item(label).Text == text);
            // Asserting after the wait, rather than failing inside Pump, makes xUnit report the
            // text actually shown when the 15 s ran out.
            Assert.Equal(text, Item(label).Text);
        }

        void Click(string button)
        {
            ((Button)Item(button)).PerformClick();
        }

        void WaitForReader()
        {
            // The version text is the one SerialPort sends back for command 0x26.
            WaitFor("lblStatoConnessione", "COM3 - Dispositivo rilevato - Reader stand-in 1.0");
        }

        // Impostazioni → Modifica porta seriale, as the user opens it, then the port at index.
        void PickPort(int index)
        {
            ToolStripMenuItem com = Menu("MenuStripItemImpostazioni_ModificaCOM");
            com.ShowDropDown();
            // Index 0 is "None" and index 1 is COM3, the only name SerialPort.GetPortNames
            // returns.
            com.DropDownItems[index].PerformClick();
            com.HideDropDown();
        }

        // Impostazioni → Modifica IP Distributore: the address typed, then the menu closed.
        void TypeIp(string address)
        {
            ToolStripMenuItem ip = Menu("MenuStripItemImpostazioni_ModificaIP");
            ip.ShowDropDown();
            ip.DropDownItems[0].Text = address;
            // No confirm button is pressed: the tests expect the typed address to be checked and
            // stored once the drop-down closes.
            ip.HideDropDown();
        }

        // Presses "Scansione" and reads the result and the phase that follows.
        void Scan(string result, string phase)
        {
            Click("btnRegistra");
            // Read straight after the click with no pumping, so the tests rely on Form1 finishing
            // the reader exchange inside the click handler.
            Assert.Equal(result, Item("lblEsito").Text);
            Assert.Equal(phase, Item("lblNumFase").Text);
        }

        void Enrol(string print)
        {
            Finger(print);
            // Three scans of the same file pass SerialPort.AddStep's steps 0x01 to 0x03, and the
            // last one stores the template. The phase label then goes from 3 back to 1.
            Scan("Fase 1 di 3 OK. Procedere con la scansione", "2");
            Scan("Fase 2 di 3 OK. Procedere con la scansione", "3");
            Scan("Impronta registrata. Trasferimento in corso ...", "1");
        }

        [Fact]
        public void Start_ShowsVersionSettingsAndPortMenu()
        {
            Open(3);
            Assert.Equal("Fenmetec FingerPrint - V." + Application.ProductVersion, form.Text);
            Assert.Equal("127.0.0.1", Menu("MenuStripItemImpostazioni_ModificaIP").DropDownItems[0].Text);
            ToolStripItemCollection ports = Menu("MenuStripItemImpostazioni_ModificaCOM").DropDownItems;
            // GetPortNames lists only READER_PORT, which is COM3 by default, so it follows the
            // None entry.
            Assert.Equal(new[] { "None", "COM3" }, ports.Cast<ToolStripItem>().Select(i => i.Text));
            Assert.True(((ToolStripMenuItem)ports[1]).Checked);
        }

        [Fact]
        public void ReaderDetection_ShowsVersionAndEnablesButtons()
        {
            Open(3);
            WaitForReader();
            Assert.True(Item("btnRegistra").Enabled);
            Assert.True(Item("btnVerifica").Enabled);
        }

        [Fact]
        public void ReaderDetection_NoReaderOnThePort()
        {
            // SerialPort.Open throws IOException for any name other than READER_PORT, so COM5
            // counts as a port with no reader.
            Open(5);
            WaitFor("lblStatoConnessione", "COM5 - Dispositivo non rilevato");
            Assert.False(Item("btnRegistra").Enabled);
        }

        [Fact]
        public void DistributorDetection_FolderPresentOrMissing()
        {
            Open(0);
            WaitFor("lblStatoDistrib", "127.0.0.1 - Distributore collegato");
            // Removing the folder while the form runs shows that the share is checked again on the
            // timer, not only at start.
            Directory.Delete(Share);
            WaitFor("lblStatoDistrib", "Cartella condivisa non trovata");
        }

        [Fact]
        public void Enrol_ThreeStepsSaveTheTemplateOnTheShare()
        {
            Open(3);
            WaitForReader();
            Enrol("finger one");
            byte[] template = File.ReadAllBytes(Share + @"\0001.eig");
            Assert.Equal(193, template.Length);
            // Capture repeats the file content to 193 bytes. "finger one" is 10 characters, so 20
            // copies give 200, and the first 193 form the template, byte i being character i % 10.
            Assert.Equal(string.Concat(Enumerable.Repeat("finger one", 20)).Substring(0, 193), new string(template.Select(b => (char)b).ToArray()));
        }

        [Fact]
        public void Enrol_FailedStepShowsItsCodeAndRestartsFromPhaseOne()
        {
            Open(3);
            WaitForReader();
            Finger("finger one");
            Scan("Fase 1 di 3 OK. Procedere con la scansione", "2");
            Finger("finger two");
            // The second capture differs from the first, so AddStep returns FP_ACK_FAIL, which the
            // test expects to see as code 1, and the phase goes back to 1.
            Scan("Errore registrazione (1). Ripetere", "1");
            Finger("");
            // An empty file makes Capture return null and AddStep return FP_ACK_TIMEOUT, which the
            // test expects to see as code 8.
            Scan("Errore registrazione (8). Ripetere", "1");
        }

        [Fact]
        public void Enrol_ReaderUnpluggedFailsUntilPluggedBack()
        {
            Open(3);
            WaitForReader();
            Finger("finger one");
            // The port stays open under the name COM3, but Write now discards every frame, so the
            // command gets no reply; the test expects code 255 for that.
            Environment.SetEnvironmentVariable("READER_PORT", "COM4");
            Scan("Errore registrazione (255). Ripetere", "1");
            // With READER_PORT cleared, the same open port answers again without a new Open.
            Environment.SetEnvironmentVariable("READER_PORT", null);
            Scan("Fase 1 di 3 OK. Procedere con la scansione", "2");
        }

        [Fact]
        public void TransferDone_OnceTheDistributorTakesTheFile()
        {
            Open(3);
            WaitForReader();
            Enrol("finger one");
            // While the .eig file is still on the share, the result stays "Trasferimento in
            // corso"; 1.5 s covers several timer ticks.
            Pump(1500, () => false);
            Assert.Equal("Impronta registrata. Trasferimento in corso ...", Item("lblEsito").Text);
            // Deleting the file acts as the distributor taking it.
            File.Delete(Share + @"\0001.eig");
            WaitFor("lblEsito", "Nuova impronta trasferita");
        }

        [Fact]
        public void Verify_RecognisesTheEnrolledFinger()
        {
            Open(3);
            WaitForReader();
            Enrol("finger one");
            Click("btnVerifica");
            // Command 0x0C returns the matching user's id in q1 and q2; here that id is 1, the
            // same id that named 0001.eig.
            Assert.Equal("Impronta riconosciuta 1", Item("lblEsito").Text);
        }

        [Fact]
        public void Verify_UnknownFingerAgainstNoFinger()
        {
            Open(3);
            WaitForReader();
            Enrol("finger one");
            Finger("finger two");
            Click("btnVerifica");
            // No stored template equals the new capture, so 0x0C answers FP_ACK_NOUSER.
            Assert.Equal("Impronta sconosciuta", Item("lblEsito").Text);
            Finger("");
            Click("btnVerifica");
            // With no finger, 0x0C answers FP_ACK_TIMEOUT instead.
            Assert.Equal("Acquisizione non valida", Item("lblEsito").Text);
        }

        [Fact]
        public void SerialPortMenu_PickingAPortStoresItAndConnects()
        {
            Open(0);
            WaitFor("lblStatoConnessione", "Porta seriale non impostata");
            PickPort(1);
            // Convert.ToByte is needed because the value comes back as text.
            Assert.Equal(3, Convert.ToByte(key.GetValue("ComPortNum")));
            WaitForReader();
            ToolStripMenuItem com = Menu("MenuStripItemImpostazioni_ModificaCOM");
            com.ShowDropDown();
            Assert.True(((ToolStripMenuItem)com.DropDownItems[1]).Checked);
            com.HideDropDown();
        }

        [Fact]
        public void SerialPortMenu_NoneLeavesTheReaderUnused()
        {
            Open(3);
            WaitForReader();
            PickPort(0);
            Assert.Equal(0, Convert.ToByte(key.GetValue("ComPortNum")));
            WaitFor("lblStatoConnessione", "Porta seriale non impostata");
            // Another 1.5 s shows that no later timer tick brings the reader back.
            Pump(1500, () => false);
            Assert.Equal("Porta seriale non impostata", Item("lblStatoConnessione").Text);
        }

        [Fact]
        public void DistributorIpMenu_ValidAddressIsStoredAndUsed()
        {
            Open(0);
            WaitFor("lblStatoDistrib", "127.0.0.1 - Distributore collegato");
            // 127.1 is 127.0.0.1 written short, but its share \\127.1\E_Mouse_Tests is not there.
            TypeIp("127.1");
            // The address is stored exactly as typed, not rewritten to 127.0.0.1.
            Assert.Equal("127.1", key.GetValue("DistribIp"));
            WaitFor("lblStatoDistrib", "Cartella condivisa non trovata");
        }

        [Fact]
        public void DistributorIpMenu_InvalidAddressIsRefused()
        {
            Open(0);
            // 300 is above an octet's 255, and an empty string is no address at all. Each must
            // leave both the menu text and the registry at the previous value.
            foreach (string typed in new[] { "300.1.1.1", "" })
            {
                TypeIp(typed);
                Assert.Equal("127.0.0.1", Menu("MenuStripItemImpostazioni_ModificaIP").DropDownItems[0].Text);
                Assert.Equal("127.0.0.1", key.GetValue("DistribIp"));
            }
        }

        [Fact]
        public void Close_StopsTheTimerAndEndsTheWorker()
        {
            Open(3);
            WaitForReader();
            // Taken before closing, because the worker thread's field is read from this object
            // afterwards.
            object finger = Field(form, "FenmetecFinger");
            Close();
            Assert.False(((System.Windows.Forms.Timer)Field(form, "tmrDetect")).Enabled);
            Assert.False(((Thread)Field(finger, "Thr_FenmetecFinger")).IsAlive);
            form = null;
        }
    }
}
