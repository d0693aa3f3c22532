using System;
using App.WallReports;
using Configuration;
using Logging2;
using MeldaZa.CoreAssets.AppManager.Wall.Core;
using MeldaZa.CoreAssets.Licensing;
using MeldaZa.CoreAssets.Licensing.Internals;

namespace App.Bootstrap
{
    /// <summary>
    /// Owns the licence provider of the process. Both programs create it first, check the licence
    /// with EnsureActivated before any work, and dispose it on exit.
    /// </summary>
    public sealed class SoftwareActivatorProxy : IFeedbackSink, IDisposable
    {
        private static SoftwareActivatorProxy instance;
        private static int? requestedExitCode;

        private LicenseProvider provider;
        private License license;

        public static SoftwareActivatorProxy Instance => instance;

        /// <summary>
        /// The GUI and the command line check the same licence; the flag only tells which one
        /// started.
        /// </summary>
        public static void CreateInstance(bool isCommandLine)
        {
            DisposeInstance();
            instance = new SoftwareActivatorProxy();
        }

        /// <summary>
        /// True only when the licensing library gave a licence for the product. Any failure of the
        /// library (absent, refused, no seat) leaves the application unlicensed.
        /// </summary>
        public static bool EnsureActivated()
        {
            return instance != null && instance.Activate();
        }

        /// <summary>
        /// The first exit code asked for is kept, so the final call from a finally block does not
        /// hide an earlier failure code.
        /// </summary>
        public static void ExitApplication(int exitCode)
        {
            requestedExitCode = requestedExitCode ?? exitCode;
            Environment.ExitCode = requestedExitCode.Value;
            DisposeInstance();
        }

        public static void DisposeInstance()
        {
            instance?.Dispose();
            instance = null;
        }

        public void FillLicenseData(ApplicationContext2 context)
        {
            var data = context.ApplicationLicenseData;
            data.LicensedTo = license?.GetLicenseeName();
            data.LockingCode = license?.GetHardwareId();
            data.LicenseId = license?.GetProductKey();
            data.IsTrial = license?.GetLicenseType() == LicenseType.LicenseTrial;
        }

        /// <summary>
        /// Releasing the seats goes through the licensing library too; when the library is absent
        /// or fails there is nothing held, so the failure is only logged.
        /// </summary>
        public void Dispose()
        {
            try
            {
                provider?.Dispose();
            }
            catch (Exception ex)
            {
                LogService.LogError("Licence release failed", ex);
            }
            provider = null;
            license = null;
        }

        void IFeedbackSink.__n2707d75c94262297c7cded57(string text)
        {
            LogService.LogDebug(() => text);
        }

        private bool Activate()
        {
            if (license != null)
                return true;
            try
            {
                if (provider == null)
                {
                    var product = new ProductIdentity(WallGlobalInfo.ShortName, typeof(SoftwareActivatorProxy).Assembly.GetName().Version.ToString(2), true);
                    provider = new LicenseProvider(new LicenseConfig(product, new ProductIdentity[0]), this);
                    provider.Initialize();
                }
                license = provider.SelectBestLicense();
            }
            catch (Exception ex)
            {
                LogService.LogError("Licence check failed", ex);
                license = null;
            }
            return license != null;
        }
    }
}
