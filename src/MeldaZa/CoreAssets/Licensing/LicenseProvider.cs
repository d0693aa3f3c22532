/*
 * Manages license acquisition for configured products through a native licensing service chosen by
 * process bitness. The constructor derives host and license file paths from the primary product
 * and starts a 5-second refresh timer. Callers then run Initialize, which points the native
 * library at the license file, initializes it and loads the host list. SelectBestLicense tries
 * each configured product through TryAcquireLicense, which contacts each listed host in turn and
 * builds a License from feature and server data via CreateLicense. Held licenses are renewed by
 * the timer callback and released through RemoveLicense, RemoveLicensesExcept or Dispose.
 */
using Configuration;
using Interop;
using MeldaZa.CoreAssets.Licensing.Internals;
using cj;
using ed;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MeldaZa.CoreAssets.Licensing
{
    public sealed class LicenseProvider : System.IDisposable
    {
        private readonly IFeedbackSink _feedback;
        private readonly ILicensingService _api;
        /// <summary>
        /// Contact targets read from the lshosts file, in file order; the literal "no-net" entry
        /// marks an offline lookup.
        /// </summary>
        private readonly List<string> _hosts = new List<string>();
        /// <summary>
        /// Licenses whose seats the timer renews and that are released on removal or Dispose; read
        /// by the timer thread as well as by callers.
        /// </summary>
        private readonly List<License> _licenses = new List<License>();
        private readonly string _hostsFilePath;
        private readonly string _licenseFilePath;
        private readonly System.Threading.Timer _refreshTimer;
        private readonly LicenseConfig _configuration;

        public LicenseProvider(LicenseConfig configuration, IFeedbackSink feedback)
        {
            _configuration = configuration ?? throw new System.ArgumentNullException(nameof (configuration));
            _feedback = feedback ?? throw new System.ArgumentNullException(nameof (feedback));
            // A 32-bit process gets Native32Api, otherwise lz.Native64Api; both receive the same
            // feedback sink for logging.
            _api = !Environment.Is64BitProcess ? (ILicensingService) new Native32.Native32Api(feedback) : (ILicensingService) new lz.Native64Api(feedback);
            // Files live under CommonApplicationData\MeldaZa\<primary name>\<primary version>, so
            // a null name or version makes Path.Combine throw.
            string path2 = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "MeldaZa", _configuration.GetPrimary().GetName(), _configuration.GetPrimary().GetVersion());
            _hostsFilePath = System.IO.Path.Combine(path2, "lshosts");
            _licenseFilePath = System.IO.Path.Combine(path2, "lservrc");
            // The timer fires 5 seconds after construction and every 5 seconds after that on a
            // thread-pool thread, so RefreshLicenses may run before Initialize and alongside any
            // caller.
            _refreshTimer = new System.Threading.Timer(new System.Threading.TimerCallback(RefreshLicenses), (object) null, System.TimeSpan.FromSeconds(5.0), System.TimeSpan.FromSeconds(5.0));
        }

        public IReadOnlyList<License> GetLicenses()
        {
            return _licenses;
        }

        public void Initialize()
        {
            // The license file path is registered with the native library before it is
            // initialized, and the host list is read last so lookups have targets.
            _api.ReportStatus(LicenseStatus.Server, _licenseFilePath);
            _api.Initialize();
            ReloadHosts();
        }

        /// <summary>
        /// The text replaces the hosts file only if that file already exists; either way the
        /// in-memory host list is reread from disk.
        /// </summary>
        public void SaveHosts(string text)
        {
            if (System.IO.File.Exists(_hostsFilePath))
                System.IO.File.WriteAllText(_hostsFilePath, text);
            ReloadHosts();
        }

        /// <summary>
        /// Hands filePath to the native Register call, logs the result code and reports true only
        /// for LS_SUCCESS.
        /// </summary>
        public bool SaveStandaloneLicense(string filePath)
        {
            LicensingCode licensingCode = _api.Register(filePath);
            Log(string.Format("{0} -> {1}", (object) nameof (SaveStandaloneLicense), (object) licensingCode));
            return licensingCode == LicensingCode.LS_SUCCESS;
        }

        /// <summary>
        /// Acquires a license for each configured product in list order, then picks by priority: a
        /// paid non-primary license, a non-primary trial that allows updates, a paid primary
        /// license, any non-primary trial, and finally the first acquired one. Returns null when
        /// nothing was acquired.
        /// </summary>
        public License SelectBestLicense()
        {
            List<License> licenseList = new List<License>();
            foreach (ProductIdentity product in _configuration.GetProducts())
            {
                License license;
                if (TryAcquireLicense(product, out license))
                    licenseList.Add(license);
            }
            License license1 = licenseList.FirstOrDefault<License>(item => !item.GetProduct().GetIsPrimary() && item.IsPaidLicense());
            if (license1 != null)
                return license1;
            License license2 = licenseList.FirstOrDefault<License>(item => !item.GetProduct().GetIsPrimary() && item.GetLicenseType() == LicenseType.LicenseTrial && item.GetAllowsUpdates());
            if (license2 != null)
                return license2;
            License license3 = licenseList.FirstOrDefault<License>(item => item.GetProduct().GetIsPrimary() && item.IsPaidLicense());
            if (license3 != null)
                return license3;
            License license4 = licenseList.FirstOrDefault<License>(item => !item.GetProduct().GetIsPrimary() && item.GetLicenseType() == LicenseType.LicenseTrial);
            if (license4 != null)
                return license4;
            return licenseList.FirstOrDefault<License>();
        }

        /// <summary>
        /// Tries each host in order, pointing the native library at it and building a license. The
        /// first result with activation data wins, except that a primary product needs a paid
        /// license. Hosts equal to "no-net" are built offline, and if none was listed, one offline
        /// attempt follows the loop.
        /// </summary>
        public bool TryAcquireLicense(ProductIdentity featureSettings, out License license)
        {
            bool flag1 = false;
            license = null;
            foreach (string path in _hosts)
            {
                string str = path;
                bool flag2 = string.Equals(str, "no-net", StringComparison.Ordinal);
                flag1 |= flag2;
                // The Activate result code is not examined; a failed contact shows up as a license
                // without activation data.
                _api.Activate(str);
                License license1 = CreateLicense(featureSettings, flag2);
                if (license1?.GetActivation() != null && (!featureSettings.GetIsPrimary() || license1.IsPaidLicense()))
                {
                    license1.SetProduct(featureSettings);
                    license = license1;
                    return true;
                }
            }
            if (!flag1)
            {
                _api.Activate("no-net");
                License license2 = CreateLicense(featureSettings, true);
                // For the primary product, an unpaid offline result ends the search before the
                // activation check.
                if (featureSettings.GetIsPrimary() && !license2.IsPaidLicense())
                    return false;
                if (license2?.GetActivation() != null)
                {
                    license2.SetProduct(featureSettings);
                    license = license2;
                    return true;
                }
            }
            return false;
        }

        public void ReloadHosts()
        {
            // Clearing first means a missing hosts file leaves no hosts. Blank lines and lines
            // that start with '#' after trimming are dropped; other lines are kept untrimmed.
            _hosts.Clear();
            if (!System.IO.File.Exists(_hostsFilePath))
                return;
            _hosts.AddRange(System.IO.File.ReadAllLines(_hostsFilePath).Where<string>(str => !string.IsNullOrWhiteSpace(str) && !str.Trim().StartsWith("#")));
        }

        public string GetMachineCode()
        {
            // Any failure in reading or verifying the machine token leaves this placeholder as the
            // result.
            string str = "XX-XXXXX";
            LicenseToken machineToken;
            int lockSelectorOut;
            if (_api.ReadToken(4U, out machineToken, out lockSelectorOut) == LicensingCode.LS_SUCCESS)
            {
                uint lockCode;
                if (_api.VerifyToken(machineToken, 4U, out lockCode) == LicensingCode.LS_SUCCESS)
                {
                    // The prefix is always "4"; the lock code is uppercase hex padded to five
                    // digits, so lock code 0x1A2B gives "4-01A2B".
                    lockSelectorOut = 4;
                    str = lockSelectorOut.ToString("X") + "-" + lockCode.ToString("X").PadLeft(5, '0');
                }
            }
            return str;
        }

        public void RemoveLicense(License license)
        {
            // Null is ignored; otherwise the seat is released before removal, even for a license
            // that is not in the list.
            if (license == null)
                return;
            ReleaseLicense(license);
            _licenses.Remove(license);
        }

        public void Dispose()
        {
            // The timer is disposed first so no new refresh ticks start. Every held license is
            // then released, and the native library is cleaned up last because the releases still
            // go through it.
            _refreshTimer?.Dispose();
            RemoveLicensesExcept(null);
            _licenses.Clear();
            _api.Deactivate();
        }

        /// <summary>
        /// Releases and removes each license for which predicate returns false; a null predicate
        /// removes all. Iterating from the end keeps unvisited indices valid after RemoveAt.
        /// </summary>
        public void RemoveLicensesExcept(System.Predicate<License> predicate = null)
        {
            for (int index = GetLicenses().Count - 1; index >= 0; --index)
            {
                License license = GetLicenses()[index];
                if (predicate == null || !predicate(license))
                {
                    ReleaseLicense(license);
                    _licenses.RemoveAt(index);
                }
            }
        }

        /// <summary>
        /// Only features with uuv zero have a licensee name. When uvo contains "@#", each marker
        /// becomes a space and the text after the last '|' is returned, so "K1|A@#B" yields "A B";
        /// without "@#" the result is empty.
        /// </summary>
        private static string GetLicenseeName(FeatureInfo featureInfo)
        {
            if (featureInfo.uuv != 0)
                return string.Empty;
            string str = featureInfo.uvo;
            if (str.IndexOf("@#", StringComparison.OrdinalIgnoreCase) > -1)
            {
                str = str.Replace("@#", " ");
                int length = str.LastIndexOf('|');
                str = str.Substring(length + 1);
            }
            else
                str = "";
            return str;
        }

        /// <summary>
        /// uuv is checked first, then uvt: a uuv feature with uuw 30 reads "30 day trial license",
        /// uvt 1 gives standalone or commuter when uvz is 2, and anything else reports uuz seats.
        /// </summary>
        private static string GetLicenseDescription(FeatureInfo featureInfo)
        {
            string str;
            if (featureInfo.uuv != 0)
            {
                str = string.Format("{0} day trial license", (object) featureInfo.uuw);
            }
            else if (featureInfo.uvt == 1)
            {
                str = "Standalone license";
                if (featureInfo.uvz == 2)
                    str = "Commuter license";
            }
            else
                str = string.Format("{0} seat network license", (object) featureInfo.uuz);
            return str;
        }

        private void ReleaseLicense(License license)
        {
            // A seat count of zero means there is nothing to give back; otherwise the count goes
            // to the native CheckCode call and the result is only logged.
            if (license.GetSeatCount() <= 0U)
                return;
            LicensingCode licensingCode = _api.CheckCode(license.GetSeatCount());
            Log(string.Format("API.Release - Released license {0} {1}, Code:{2}", (object) license.GetProduct().GetName(), (object) license.GetProduct().GetVersion(), (object) licensingCode));
        }

        /// <summary>
        /// Timer callback. Licenses with a nonzero seat count and an expiry date are renewed once
        /// the time since the issue date (or the expiry date when there is none) exceeds half of
        /// uvq seconds; with uvq 600 that is after 300 seconds.
        /// </summary>
        private void RefreshLicenses(object state)
        {
            try
            {
                foreach (License license in _licenses)
                {
                    if (license.GetSeatCount() != 0U && license.GetExpiresAt().HasValue)
                    {
                        // Errors for a single license are caught here so the loop goes on to the
                        // next license.
                        try
                        {
                            System.DateTime? lastUpdate = license.GetIssuedAt() ?? license.GetExpiresAt();
                            if (!lastUpdate.HasValue)
                                continue;
                            if ((System.DateTime.Now - lastUpdate.Value).TotalSeconds > 0.5 * license.GetActivation().uyl().uvq)
                            {
                                // Up to 5 Revoke attempts, retried with a 50 ms pause only on
                                // VLS_RESOURCE_LOCK_FAILURE. Success stamps IssuedAt with the
                                // current time, so later ticks measure from then.
                                for (int index = 0; index < 5; ++index)
                                {
                                    LicensingCode licensingCode = _api.Revoke(license.GetSeatCount());
                                    if (licensingCode == LicensingCode.LS_SUCCESS)
                                        license.SetIssuedAt(new System.DateTime?(System.DateTime.Now));
                                    Log(string.Format("Updated code {0} - {1} - {2} - {3}", (object) license.GetSeatCount(), (object) license.GetActivation().uyl().uut, (object) System.DateTime.Now, (object) licensingCode));
                                    if (licensingCode == LicensingCode.LS_SUCCESS || licensingCode != LicensingCode.VLS_RESOURCE_LOCK_FAILURE)
                                        break;
                                    RetryHelper.WaitBetweenRetries();
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any other failure is written to the console and rethrown from the timer
                // callback.
                Console.WriteLine((object) ex);
                throw;
            }
        }

        /// <summary>
        /// Points the native library at device and requests a seat only if that succeeds; sn stays
        /// 0 when contacting the device fails.
        /// </summary>
        private LicensingCode RequestSeat(ProductIdentity featureSettings, string device, out uint sn)
        {
            sn = 0U;
            LicensingCode licensingCode = _api.Activate(device);
            Log(string.Format("API.SetContactServer - Code:{0}", (object) licensingCode));
            if (licensingCode != LicensingCode.LS_SUCCESS)
                return licensingCode;
            LicensingCode num = _api.ReadUsageCount(featureSettings.GetName(), featureSettings.GetVersion(), out sn);
            Log(string.Format("API.Request - Code: {0}", (object) num));
            return num;
        }

        private bool TryGetServerInfo(out LicenseData serverInfo)
        {
            // A null server name queries the server currently contacted; the method returns true
            // only on LS_SUCCESS.
            LicensingCode licensingCode = _api.LoadLicenseData(null, out serverInfo);
            Log(string.Format("{0} -> {1}", (object) "GetServerInfo", (object) licensingCode));
            return licensingCode == LicensingCode.LS_SUCCESS;
        }

        /// <summary>
        /// All diagnostics go through the feedback sink given to the constructor.
        /// </summary>
        private void Log(string text)
        {
            _feedback.__n2707d75c94262297c7cded57(text);
        }

        private bool TryGetLicenseFeatureInfo(ProductIdentity featureSettings, out FeatureInfo licenseFeatureInfo)
        {
            // Requests the product's feature data with flags 0 and reports true only on
            // LS_SUCCESS.
            LicensingCode licensingCode = _api.RequestLicense(featureSettings.GetName(), featureSettings.GetVersion(), 0, out licenseFeatureInfo);
            Log(string.Format("{0} -> {1}", (object) "GetFeatureInfo", (object) licensingCode));
            return licensingCode == LicensingCode.LS_SUCCESS;
        }

        /// <summary>
        /// Trials use the machine code unchanged. Otherwise the prefix comes from uvo before its
        /// first '|', from uvp when uvo has no '|' and uvt is 1, or from uwj before its first '$'.
        /// The machine code from its '-' onward is then appended, so uvo "K1|rest" with machine
        /// code "4-01A2B" gives "K1-01A2B".
        /// </summary>
        private string BuildLicenseHolderId(FeatureInfo featureInfo)
        {
            string machineIdString;
            if (featureInfo.uuv != 0)
            {
                machineIdString = GetMachineCode();
            }
            else
            {
                machineIdString = featureInfo.uvo;
                int length = machineIdString.IndexOf('|');
                if (length > -1)
                {
                    machineIdString = machineIdString.Substring(0, length);
                }
                else if (featureInfo.uvt == 1)
                {
                    machineIdString = featureInfo.uvp;
                }
                else
                {
                    string uwj = featureInfo.uwj;
                    // uwj must contain '$'; with none, IndexOf returns -1 and Substring throws.
                    int num = uwj.IndexOf('$');
                    machineIdString = uwj.Substring(0, num);
                }
                string str2 = GetMachineCode();
                length = str2.IndexOf('-');
                machineIdString += str2.Substring(length);
            }
            return machineIdString;
        }

        /// <summary>
        /// Checked in this order: trial, then uvt 1 with uvz 2 as commuter, then a uuy other than
        /// -1 as borrow (uvt 1) or network, and finally offline (uvt 1) or commuter.
        /// </summary>
        private LicenseType DetermineLicenseType(FeatureInfo featureInfo)
        {
            if (featureInfo.uuv != 0)
                return LicenseType.LicenseTrial;
            if (featureInfo.uvt == 1 && featureInfo.uvz == 2)
                return LicenseType.LicenseCommuter;
            if (featureInfo.uuy != -1)
                return featureInfo.uvt == 1 ? LicenseType.LicenseBorrow : LicenseType.LicenseNetwork;
            return featureInfo.uvt == 1 ? LicenseType.LicenseOffline : LicenseType.LicenseCommuter;
        }

        /// <summary>
        /// When offline is false, server data is queried as well. Without feature data the license
        /// is returned with null activation and no other fields set, which TryAcquireLicense treats
        /// as a failed attempt.
        /// </summary>
        private License CreateLicense(ProductIdentity featureSettings, bool offline)
        {
            License license = new License();
            FeatureInfo featureInfo;
            license.SetActivation(TryGetLicenseFeatureInfo(featureSettings, out featureInfo) ? new ActivationRecord(featureInfo) : null);
            if (!offline)
            {
                LicenseData serverInfo;
                license.SetValidation(TryGetServerInfo(out serverInfo) ? serverInfo : null);
                // The three server numbers form a dotted string such as "1.2.3"; without server
                // data each part is 0, giving "0.0.0".
                license.SetLicenseeEmail(string.Format("{0}.{1}.{2}", (object) (serverInfo?.uyv() ?? 0), (object) (serverInfo?.uyx() ?? 0), (object) (serverInfo?.uyy() ?? 0)));
            }
            if (license.GetActivation() == null)
                return license;
            license.SetAllowsOffline(featureInfo.uxj == 2);
            license.SetAllowsUpdates(featureInfo.uxj == 1);
            license.SetMaxUsers(featureInfo.uuw);
            license.SetProductKey(GetLicenseDescription(featureInfo));
            license.SetLicenseeCompany(BuildLicenseHolderId(featureInfo));
            license.SetLicenseeName(GetLicenseeName(featureInfo));
            license.SetLicenseType(DetermineLicenseType(featureInfo));
            license.SetHardwareId(GetMachineCode());
            // uuy holds Unix seconds and is converted to local time; a trial overwrites this below
            // with the current time plus its remaining time.
            license.SetMaintenanceEnd(new System.DateTime?(UnixTimeExtensions.FromUnixSeconds(featureInfo.uuy).ToLocalTime()));
            if (featureInfo.uuv != 0)
            {
                System.TimeSpan featureExpirationTimeSpan = GetTimeRemaining(featureSettings, featureInfo);
                System.DateTime? nullable = new System.DateTime?(System.DateTime.Now + featureExpirationTimeSpan);
                license.SetMaintenanceEnd(nullable);
                license.SetTrialDuration(featureExpirationTimeSpan);
            }
            return license;
        }

        /// <summary>
        /// Trials ask the native service and ignore its result code, returning whatever span it
        /// gives back. Otherwise uuy -1 gives -1 second, a past uuy gives zero, and a uuy one hour
        /// ahead gives one hour.
        /// </summary>
        private System.TimeSpan GetTimeRemaining(ProductIdentity featureSettings, FeatureInfo featureInfo)
        {
            if (featureInfo.uuv != 0)
            {
                System.TimeSpan span;
                _api.GetRemainingTime(featureSettings.GetName(), featureSettings.GetVersion(), out span);
                return span;
            }
            if (featureInfo.uuy == -1L)
                return System.TimeSpan.FromSeconds(-1.0);
            long utcNow = UnixTimeExtensions.ToUnixSeconds(System.DateTime.UtcNow);
            long remaining = featureInfo.uuy > utcNow ? featureInfo.uuy - utcNow : 0L;
            return System.TimeSpan.FromSeconds(remaining);
        }
    }
}
