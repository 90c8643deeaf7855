/*
 * Exercises Operation against the per-user registry key, the ini upgrade file and ScanDLL2. Each
 * test starts from an empty key, because xUnit builds a new instance of this class per test and
 * the constructor deletes the key. The settings tests set values, change them in memory and then
 * read them back, so a pass shows the value came from the registry. The library test sets up two
 * scanners, checks their details and then shows that attaching rereads the registry.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using Microsoft.Win32;
using Scan;
using Xunit;

namespace Scan.Tests
{
    /// <summary>
    /// One class, so the tests that share HKCU\Software\Scan never run at the same time.
    /// </summary>
    public class OperationTests
    {
        public OperationTests()
        {
            // Passing false means no exception is thrown when the key is already absent.
            Registry.CurrentUser.DeleteSubKeyTree(@"Software\Scan", false);
        }

        private static void WriteIni(params string[] lines)
        {
            Directory.CreateDirectory(Operation.GetLocalAppDataPath());
            File.WriteAllLines(Path.Combine(Operation.GetLocalAppDataPath(), "ini.txt"), lines);
        }

        [Fact]
        public void WrittenSettingsComeBackFromTheRegistry()
        {
            // Without this, culture is null and WriteRegistryKey's getCulture().Name would throw.
            Operation.ReadLocale();
            Operation.SetScanDirect("/tmp/scans/");
            Operation.setBlackAndWhite(true);
            Operation.WriteRegistryKey();
            // These overwritten values must not survive ReadRegistryKey; /tmp/other/ showing up
            // would mean nothing was reloaded.
            Operation.SetScanDirect("/tmp/other/");
            Operation.setBlackAndWhite(false);

            Operation.ReadRegistryKey();

            Assert.Equal("/tmp/scans/", Operation.getScanDirect());
            Assert.True(Operation.getBlackAndWhite());
        }

        [Fact]
        public void LocaleIsTheStoredOneElseTheCurrentUICulture()
        {
            // The key is absent here, so the current UI culture is expected.
            Operation.ReadLocale();
            Assert.Equal(CultureInfo.CurrentUICulture, Operation.getCulture());

            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\Scan"))
            {
                key.SetValue("Locale", "de-DE");
            }
            Operation.ReadLocale();
            Assert.Equal("de-DE", Operation.getCulture().Name);
        }

        [Fact]
        public void UpgradeCopiesIniIntoTheRegistryOnce()
        {
            WriteIni("ScanDirectory=/tmp/upgraded/", "BlackAndWhite=True");

            Operation.WriteRegistryFromPreviousVersionSettings();

            Assert.False(Operation.CheckForFile(Path.Combine(Operation.GetLocalAppDataPath(), "ini.txt")));
            Operation.ReadRegistryKey();
            Assert.Equal("/tmp/upgraded/", Operation.getScanDirect());
            // The stored text "True" equals Boolean.TrueString, so ReadRegistryKey turns it into
            // true.
            Assert.True(Operation.getBlackAndWhite());
        }

        [Fact]
        public void LibraryListsScannersAndAttachingLoadsTheUpgradedSettings()
        {
            // The test expects the library to list these two ';'-separated entries, with index 1
            // being the second entry: model 'T' and hex MAC 0a..0f, which is 10..15.
            Environment.SetEnvironmentVariable("SCANDLL2_SCANNERS",
                "L 192.0.2.20 00:11:22:33:44:55;T 192.0.2.21 0a:0b:0c:0d:0e:0f");
            ManualResetEventSlim found = new ManualResetEventSlim();
            int foundCount = -1;
            int error = 0;
            string status = null;
            Operation.FoundScanner onFound = value => { foundCount = value; found.Set(); };
            Operation.ErrorCallback onError = value => error = value;
            Operation.ScannerStatusCallback onStatus = (val, str) => status = str;
            try
            {
                Assert.Equal(0, Operation.InitiateScanLib(onError, onFound, onStatus));
                // The found callback may arrive on another thread, so the test waits up to five
                // seconds.
                Assert.True(found.Wait(5000));
                Assert.Equal(2, foundCount);

                Operation.ScannerInfo info = new Operation.ScannerInfo();
                Assert.True(Operation.GetAttachedScannerInfo(1, ref info));
                Assert.Equal('T', info.ModelName1);
                Assert.Equal(new byte[] { 192, 0, 2, 21 },
                    new[] { info.ScannerIpAddr1, info.ScannerIpAddr2, info.ScannerIpAddr3, info.ScannerIpAddr4 });
                Assert.Equal(new byte[] { 10, 11, 12, 13, 14, 15 },
                    new[] { info.ScannerEthAddr1, info.ScannerEthAddr2, info.ScannerEthAddr3,
                            info.ScannerEthAddr4, info.ScannerEthAddr5, info.ScannerEthAddr6 });
                // Index 2 is past the two listed scanners.
                Assert.False(Operation.GetAttachedScannerInfo(2, ref info));

                Operation.SetScanDirect("/tmp/before/");
                // The attach callback is ReadRegistryKey, so writing the upgraded folder to the
                // registry afterwards must replace /tmp/before/.
                Operation.AttachedToScanner();
                WriteIni("ScanDirectory=/tmp/upgraded/");
                Operation.WriteRegistryFromPreviousVersionSettings();

                Operation.setMacAddress(10, 11, 12, 13, 14, 15);
                // The key has no BlackAndWhite value, so it reads as false, giving "colour".
                Assert.Equal("192.0.2.21: /tmp/upgraded/, colour", status);

                Operation.setMacAddress(1, 2, 3, 4, 5, 6);
                Assert.Equal(1, error);
            }
            finally
            {
                // KeepAlive holds the delegates until after termination, so the library never
                // calls a collected delegate.
                Operation.TerminateScannerConnection();
                GC.KeepAlive(onFound);
                GC.KeepAlive(onError);
                GC.KeepAlive(onStatus);
            }
        }
    }
}
