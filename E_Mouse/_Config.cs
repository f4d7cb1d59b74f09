using System;
using Microsoft.Win32;

namespace E_Mouse
{
    /// <summary>
    /// The program's settings, read from HKEY_CURRENT_USER\Software\E_Mouse, with their defaults
    /// when a value is absent.
    /// </summary>
    class _Config
    {
        public RegistryKey RegKeyApp;
        public byte ComPortNum;          // 0 = nessuna porta
        public int ComPortSpeed;
        public string DistribIp;
        public string DistribPath;       // appended straight after the IP, so it starts with a backslash

        public _Config()
        {
            RegKeyApp = Registry.CurrentUser.CreateSubKey(@"Software\E_Mouse");
            // Form1 stores ComPortNum as a byte, which the registry keeps as text.
            ComPortNum = Convert.ToByte(RegKeyApp.GetValue("ComPortNum", 0));
            ComPortSpeed = Convert.ToInt32(RegKeyApp.GetValue("ComPortSpeed", 19200));
            DistribIp = Convert.ToString(RegKeyApp.GetValue("DistribIp", "127.0.0.1"));
            DistribPath = Convert.ToString(RegKeyApp.GetValue("DistribPath", @"\Impronte"));
        }
    }
}
