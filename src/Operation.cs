using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace Scan
{
    /// <summary>
    /// The settings, the upgrade from the previous version and the calls into ScanDLL2.
    /// </summary>
    public class Operation
    {
        /// <summary>
        /// Filled by ScannerPage in the order of its list box.
        /// </summary>
        public static List<ScannerInfo> scannersInfo;

        public delegate void FoundScanner(int value);
        public delegate void ErrorCallback(int value);
        public delegate void ScannerStatusCallback(int val, string str);
        public delegate void ErrorReturnDelegate();
        private delegate void AttachedCallback();

        /// <summary>
        /// A scanner as ScanDLL2 reports it: model letter, IP address and MAC address.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct ScannerInfo
        {
            public char ModelName1;
            public byte ScannerIpAddr1;
            public byte ScannerIpAddr2;
            public byte ScannerIpAddr3;
            public byte ScannerIpAddr4;
            public byte ScannerEthAddr1;
            public byte ScannerEthAddr2;
            public byte ScannerEthAddr3;
            public byte ScannerEthAddr4;
            public byte ScannerEthAddr5;
            public byte ScannerEthAddr6;
        }

        private const string RegistryKeyPath = @"Software\Scan";

        private static string scanDirectory = String.Empty;
        private static bool blackAndWhite;
        private static CultureInfo culture;

        /// <summary>
        /// Held in a field so the library's attach callback is not collected.
        /// </summary>
        private static AttachedCallback attachedCallback;

        [DllImport("ScanDLL2.dll")]
        public static extern int InitiateScanLib(ErrorCallback error, FoundScanner found, ScannerStatusCallback status);

        [DllImport("ScanDLL2.dll")]
        public static extern int GetNumberOfScannerAttached();

        [DllImport("ScanDLL2.dll")]
        public static extern bool GetAttachedScannerInfo(int index, ref ScannerInfo info);

        [DllImport("ScanDLL2.dll", EntryPoint = "SetMacAddress")]
        public static extern void setMacAddress(byte mac1, byte mac2, byte mac3, byte mac4, byte mac5, byte mac6);

        [DllImport("ScanDLL2.dll")]
        public static extern void TerminateScannerConnection();

        [DllImport("ScanDLL2.dll", EntryPoint = "AttachedToScanner")]
        private static extern void AttachedToScannerLib(AttachedCallback attached);

        [DllImport("ScanDLL2.dll")]
        private static extern void SetScanDirectory(string path);

        [DllImport("ScanDLL2.dll")]
        private static extern void SetBlackAndWhite(bool on);

        /// <summary>
        /// Listens for attached scanners; the attach callback loads the registry.
        /// </summary>
        public static void AttachedToScanner()
        {
            attachedCallback = new AttachedCallback(ReadRegistryKey);
            AttachedToScannerLib(attachedCallback);
        }

        /// <summary>
        /// Loads the scan folder and the black-and-white flag and hands both to the library.
        /// </summary>
        public static void ReadRegistryKey()
        {
            scanDirectory = String.Empty;
            blackAndWhite = false;
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(RegistryKeyPath))
            {
                if (key != null)
                {
                    scanDirectory = (string)key.GetValue("ScanDirectory", String.Empty);
                    blackAndWhite = (string)key.GetValue("BlackAndWhite", "False") == Boolean.TrueString;
                }
            }
            SetScanDirectory(scanDirectory);
            SetBlackAndWhite(blackAndWhite);
        }

        public static void WriteRegistryKey()
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(RegistryKeyPath))
            {
                key.SetValue("ScanDirectory", scanDirectory);
                key.SetValue("BlackAndWhite", blackAndWhite.ToString());
                key.SetValue("Locale", getCulture().Name);
            }
        }

        /// <summary>
        /// The stored culture, else the current UI culture.
        /// </summary>
        public static void ReadLocale()
        {
            culture = CultureInfo.CurrentUICulture;
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(RegistryKeyPath))
            {
                string locale = key == null ? null : key.GetValue("Locale") as string;
                if (locale != null)
                {
                    culture = new CultureInfo(locale);
                }
            }
        }

        public static CultureInfo getCulture()
        {
            return culture;
        }

        public static bool getBlackAndWhite()
        {
            return blackAndWhite;
        }

        public static void setBlackAndWhite(bool on)
        {
            blackAndWhite = on;
            SetBlackAndWhite(on);
        }

        public static void SetScanDirect(string path)
        {
            scanDirectory = path;
            SetScanDirectory(path);
        }

        public static string getScanDirect()
        {
            return scanDirectory;
        }

        public static string GetLocalAppDataPath()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Scan");
        }

        public static bool CheckForFile(string path)
        {
            return File.Exists(path);
        }

        /// <summary>
        /// Copies each Name=Value line of the previous version's ini.txt into the registry, then
        /// deletes ini.txt so the upgrade runs once.
        /// </summary>
        public static void WriteRegistryFromPreviousVersionSettings()
        {
            string iniPath = Path.Combine(GetLocalAppDataPath(), "ini.txt");
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(RegistryKeyPath))
            {
                foreach (string line in File.ReadAllLines(iniPath))
                {
                    string[] nameAndValue = line.Split(new char[] { '=' }, 2);
                    if (nameAndValue.Length == 2)
                    {
                        key.SetValue(nameAndValue[0].Trim(), nameAndValue[1].Trim());
                    }
                }
            }
            File.Delete(iniPath);
        }

        public static string GetSoftwareVersion()
        {
            return Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }

        /// <summary>
        /// Shows the library's last error, which ScannerPage.ErrorDelegate stored.
        /// </summary>
        public static void SetError()
        {
            System.Windows.Forms.MessageBox.Show("ScanDLL2 error " + ScannerPage.lastError);
        }

        /// <summary>
        /// Shows an error of the application with its number, module and location.
        /// </summary>
        public static void SetError(int error, int module, int location)
        {
            System.Windows.Forms.MessageBox.Show("Scan error " + error + " (module " + module + ", location " + location + ")");
        }
    }
}
