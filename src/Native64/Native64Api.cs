/*
 * Binds the licensing service contract to the native lsapiw64.dll library through P/Invoke, with
 * each public method forwarding to one or two native entry points and returning the native
 * LicensingCode unchanged. LoadLicenseData and GetRemainingTime fill their outputs from the native
 * result only when it is LS_SUCCESS. The two machine identity methods repeat a native call up to
 * five times while it reports VLS_RESOURCE_LOCK_FAILURE, waiting between attempts and logging each
 * one to the feedback sink. Apart from that sink no state is kept, so any order among the calls is
 * left to the caller.
 */
using Configuration;
using Interop;
using MeldaZa.CoreAssets.Licensing.Internals;
using cj;
using ed;
using System;
using System.Runtime.InteropServices;
using Native32;

namespace lz
{
    /// <summary>
    /// The 64-bit binding, the twin of Native32Api: every call goes straight to lsapiw64.dll.
    /// </summary>
    internal sealed class Native64Api : ILicensingService
    {
        /// <summary>
        /// Used only by Log, which only ReadToken and VerifyToken reach; it is stored without a
        /// null check.
        /// </summary>
        private readonly IFeedbackSink _feedback;

        /// <summary>
        /// Every import uses the C calling convention; entries declared with an ANSI character set
        /// pass .NET strings as single-byte strings, and parameters marked AnsiBStr are passed as
        /// ANSI BSTRs.
        /// </summary>
        [DllImport("lsapiw64.dll", EntryPoint = "VLSaddFeatureToFile", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern LicensingCode VlsAddFeatureToFile(string filename, string providedKit, string producerCode, IntPtr signatureId);

        [DllImport("lsapiw64.dll", EntryPoint = "VLSsetFileName", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern LicensingCode VlsSetFileName([In, MarshalAs(UnmanagedType.I4)] LicenseStatus type, [In] string path, [In] string ignored, [In] uint flags2);

        [DllImport("lsapiw64.dll", EntryPoint = "VLSgetTrialUsageInfo", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern LicensingCode VlsGetTrialUsageInfo([In] string product, string version, [In] int arraySize, [In, Out] ref TrialUsageData trialUsageInfo);

        [DllImport("lsapiw64.dll", EntryPoint = "LSUpdate", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I4)]
        private static extern LicensingCode LsUpdate(uint handle, uint flags2, IntPtr ptrValue, IntPtr reserved, [In, Out] ref LockUpdateData updateData);

        [DllImport("lsapiw64.dll", EntryPoint = "VLSinitMachineID", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I4)]
        private static extern LicensingCode VlsInitMachineId([In, Out] ref LicenseToken machineId);

        [DllImport("lsapiw64.dll", EntryPoint = "VLSmachineIDtoLockCode", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I4)]
        private static extern LicensingCode VlsMachineIdToLockCode([In, Out, MarshalAs(UnmanagedType.Struct)] ref LicenseToken machineId, uint machineFlags, out uint lockCode);

        [DllImport("lsapiw64.dll", EntryPoint = "VLSgetMachineIDOld", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I4)]
        private static extern LicensingCode VlsGetMachineIdOld([In] uint flags, [In, Out] ref LicenseToken machineId, out int lockSelectorOut);

        [DllImport("lsapiw64.dll", EntryPoint = "VLSgetServInfo", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I4)]
        private static extern LicensingCode VlsGetServInfo(string serverName, ref ProjectHeaderRecord serverInfo, IntPtr reserved1, IntPtr reserved2);

        [DllImport("lsapiw64.dll", EntryPoint = "VLSinitialize", CallingConvention = CallingConvention.Cdecl)]
        private static extern LicensingCode VlsInitialize();

        [DllImport("lsapiw64.dll", EntryPoint = "VLSerrorHandle", CallingConvention = CallingConvention.Cdecl)]
        private static extern LicensingCode VlsErrorHandle([MarshalAs(UnmanagedType.I4)] int errorCode);

        [DllImport("lsapiw64.dll", EntryPoint = "VLScleanup", CallingConvention = CallingConvention.Cdecl)]
        private static extern LicensingCode VlsCleanup();

        [DllImport("lsapiw64.dll", EntryPoint = "LSRelease", CallingConvention = CallingConvention.Cdecl)]
        private static extern LicensingCode LsRelease(uint handle, uint flags2, IntPtr ptrValue);

        [DllImport("lsapiw64.dll", EntryPoint = "VLSsetContactServer", CallingConvention = CallingConvention.Cdecl)]
        private static extern LicensingCode VlsSetContactServer([MarshalAs(UnmanagedType.AnsiBStr)] string server);

        [DllImport("lsapiw64.dll", EntryPoint = "VLSgetFeatureInfo", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern LicensingCode VlsGetFeatureInfo([In, MarshalAs(UnmanagedType.AnsiBStr)] string product, [In, MarshalAs(UnmanagedType.AnsiBStr)] string versions, [In] int flags, [In, MarshalAs(UnmanagedType.AnsiBStr)] string asString, [In, Out] ref FeatureInfo featureInfo);

        /// <summary>
        /// LsRequest writes the handle it grants into handle; Request passes null pointers for all
        /// the IntPtr arguments.
        /// </summary>
        [DllImport("lsapiw64.dll", EntryPoint = "LSRequest", CallingConvention = CallingConvention.Cdecl)]
        private static extern LicensingCode LsRequest(IntPtr flags, [MarshalAs(UnmanagedType.AnsiBStr)] string userName, [MarshalAs(UnmanagedType.AnsiBStr)] string product, [MarshalAs(UnmanagedType.AnsiBStr)] string version, IntPtr sig, IntPtr h, IntPtr sig2, out uint handle);

        public Native64Api(IFeedbackSink feedback)
        {
            _feedback = feedback;
        }

        public LicensingCode Initialize()
        {
            // The result of VlsErrorHandle(0) is discarded, so only the VlsInitialize code reaches
            // the caller.
            VlsErrorHandle(0);
            return VlsInitialize();
        }

        public LicensingCode CheckCode(uint sn)
        {
            // The handle goes to LsRelease with every flag bit set (uint.MaxValue) and no extra
            // data.
            return LsRelease(sn, uint.MaxValue, IntPtr.Zero);
        }

        public LicensingCode Deactivate()
        {
            return VlsCleanup();
        }

        public LicensingCode Activate(string device)
        {
            return VlsSetContactServer(device);
        }

        public LicensingCode ReadUsageCount(string product, string version, out uint sn)
        {
            // Forwards to Request, so sn receives the handle that LsRequest returns.
            return Request(product, version, out sn);
        }

        public LicensingCode LoadLicenseData(string serverName, out LicenseData serverInfo)
        {
            ProjectHeaderRecord supportServerInfo;
            // The record starts zeroed, and serverInfo stays null unless the native call returns
            // LS_SUCCESS.
            supportServerInfo = default;
            LicensingCode licensingCode = VlsGetServInfo(serverName, ref supportServerInfo, IntPtr.Zero, IntPtr.Zero);
            serverInfo = licensingCode == LicensingCode.LS_SUCCESS ? new LicenseData(supportServerInfo) : null;
            return licensingCode;
        }

        public LicensingCode RequestLicense(string product, string version, int flags, out FeatureInfo licenseFeatureInfo)
        {
            licenseFeatureInfo = default;
            // The structure's byte size is written into uus before the call, and an empty string
            // is passed as the asString argument.
            licenseFeatureInfo.uus = Marshal.SizeOf(typeof (FeatureInfo));
            return VlsGetFeatureInfo(product, version, flags, "", ref licenseFeatureInfo);
        }

        public LicensingCode ReadToken(uint flags, out LicenseToken machineId, out int lockSelectorOut)
        {
            machineId = default;
            lockSelectorOut = 0;
            Log($"-> RmsApi64.GetMachineId - StructSize: {Marshal.SizeOf<LicenseToken>(machineId)}");
            LicensingCode licensingCode = LicensingCode.LS_NO_SUCCESS;
            // Only VLS_RESOURCE_LOCK_FAILURE causes a retry, and any other code, success included,
            // ends the loop at once. For example, three lock failures followed by success take
            // four calls and three waits, while five lock failures take five calls and five waits,
            // because the wait also runs after the last attempt.
            for (int index = 0; index < 5; ++index)
            {
                licensingCode = VlsInitMachineId(ref machineId);
                Log($"RmsApi64.VLSinitMachineID({index}) - Code:{licensingCode}");
                if (licensingCode == LicensingCode.LS_SUCCESS || licensingCode != LicensingCode.VLS_RESOURCE_LOCK_FAILURE)
                    break;
                RetryHelper.WaitBetweenRetries();
            }
            // This loop runs whatever code the first loop ended with, and it receives by ref the
            // machineId that VlsInitMachineId filled. The returned value is the last
            // VlsGetMachineIdOld code alone, because the first loop's result is overwritten.
            for (int index = 0; index < 5; ++index)
            {
                licensingCode = VlsGetMachineIdOld(flags, ref machineId, out lockSelectorOut);
                Log($"RmsApi64.VLSgetMachineIDOld({index}) - Code:{licensingCode}, LockSelectorOut: {lockSelectorOut}, Disk ID:{machineId.uxn}, Disk Serial: {machineId.uxx}");
                if (licensingCode == LicensingCode.LS_SUCCESS || licensingCode != LicensingCode.VLS_RESOURCE_LOCK_FAILURE)
                    break;
                RetryHelper.WaitBetweenRetries();
            }
            Log("<- RmsApi64.GetMachineId");
            return licensingCode;
        }

        public LicensingCode VerifyToken(LicenseToken machineId, uint flags, out uint lockCode)
        {
            LicensingCode licensingCode = LicensingCode.LS_NO_SUCCESS;
            lockCode = 0U;
            // Retries the lock code conversion by the same rule as ReadToken: up to five attempts,
            // repeated only on VLS_RESOURCE_LOCK_FAILURE.
            for (int index = 0; index < 5; ++index)
            {
                licensingCode = VlsMachineIdToLockCode(ref machineId, flags, out lockCode);
                Log($"RmsApi64.MachineIdToLockCode({index}) - Code:{licensingCode}, LockCode: {lockCode}");
                if (licensingCode == LicensingCode.LS_SUCCESS || licensingCode != LicensingCode.VLS_RESOURCE_LOCK_FAILURE)
                    break;
                RetryHelper.WaitBetweenRetries();
            }
            return licensingCode;
        }

        public LicensingCode GetRemainingTime(string product, string version, out TimeSpan timeSpan)
        {
            timeSpan = TimeSpan.Zero;
            TrialUsageData trialUsage;
            trialUsage = default;
            // uyb carries the structure size and arraySize is passed as 0. On success uyh is read
            // as a count of days, so 14 gives a 14-day span; on any other code timeSpan stays
            // zero.
            trialUsage.uyb = Marshal.SizeOf(typeof(TrialUsageData));
            LicensingCode licensingCode = VlsGetTrialUsageInfo(product, version, 0, ref trialUsage);
            if (licensingCode == LicensingCode.LS_SUCCESS)
                timeSpan = TimeSpan.FromDays(trialUsage.uyh);
            return licensingCode;
        }

        public LicensingCode Revoke(uint sn)
        {
            LockUpdateData updateData;
            updateData = default;
            // LsUpdate gets a zeroed LockUpdateData, every flag bit set and null pointers for the
            // value and reserved arguments.
            return LsUpdate(sn, uint.MaxValue, IntPtr.Zero, IntPtr.Zero, ref updateData);
        }

        public LicensingCode ReportStatus(LicenseStatus type, string path)
        {
            // An empty string and a flags value of 0 fill the two trailing parameters.
            return VlsSetFileName(type, path, "", 0U);
        }

        public LicensingCode Register(string file)
        {
            // The file name is passed with a null kit, a null producer code and a null signature
            // pointer.
            return VlsAddFeatureToFile(file, null, null, IntPtr.Zero);
        }

        private static LicensingCode Request(string product, string version, out uint sn)
        {
            // Every request uses the same fixed user name and null pointers for the flags,
            // signature and h arguments.
            return LsRequest(IntPtr.Zero, "SentinelLM User", product, version, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, out sn);
        }

        private void Log(string text)
        {
            // Passes the text on unchanged to the feedback sink supplied to the constructor.
            _feedback.__n2707d75c94262297c7cded57(text);
        }
    }
}
