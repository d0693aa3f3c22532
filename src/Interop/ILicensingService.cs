/*
 * Declares the calls into the licensing library; each returns a LicensingCode status, and any
 * further result comes back through out parameters. Product code and version id strings pick the
 * product, while a uint session id ties ReadToken, VerifyToken and Revoke to one session.
 */
using System;
using System.Security.AccessControl;
using System.Security.Principal;

namespace Interop
{
    /// <summary>
    /// Call-wrapper for the licensing library.
    /// </summary>
    internal interface ILicensingService
    {
		 
        #region Methods
        MeldaZa.CoreAssets.Licensing.Internals.LicensingCode Initialize();
		 
        MeldaZa.CoreAssets.Licensing.Internals.LicensingCode CheckCode(uint pAccessCode);
		 
        MeldaZa.CoreAssets.Licensing.Internals.LicensingCode Deactivate();
		 
        MeldaZa.CoreAssets.Licensing.Internals.LicensingCode Activate(string pValue);
		 
        MeldaZa.CoreAssets.Licensing.Internals.LicensingCode ReadUsageCount(string pProductCode,
   			string pVersionId,
   			out uint pUsageCount);
		 
        MeldaZa.CoreAssets.Licensing.Internals.LicensingCode LoadLicenseData(string pProductCode,
   			out ed.LicenseData pPackageData);
		 
        MeldaZa.CoreAssets.Licensing.Internals.LicensingCode RequestLicense(string pProductCode,
   			string pVersionId,
   			int pIndex,
   			out cj.FeatureInfo pData);
		 
        /// <summary>
        /// Gives back the license token for the session together with a count of licenses.
        /// </summary>
        MeldaZa.CoreAssets.Licensing.Internals.LicensingCode ReadToken(uint pSessionId,
   			out cj.LicenseToken pLicenseInfo,
   			out int pNoOfLicenses);
		 
        /// <summary>
        /// Takes a token of the type ReadToken yields plus the session id; the outcome of the check
        /// comes back in pResult, apart from the returned code.
        /// </summary>
        MeldaZa.CoreAssets.Licensing.Internals.LicensingCode VerifyToken(cj.LicenseToken pLicenseInfo,
   			uint pSessionId,
   			out uint pResult);
		 
        MeldaZa.CoreAssets.Licensing.Internals.LicensingCode GetRemainingTime(string pProductCode,
   			string pVersionId,
   			out System.TimeSpan pRemainingTime);
		 
        MeldaZa.CoreAssets.Licensing.Internals.LicensingCode Revoke(uint pSessionId);
		 
        /// <summary>
        /// Sends one of the LicenseStatus values for the given product code.
        /// </summary>
        MeldaZa.CoreAssets.Licensing.Internals.LicensingCode ReportStatus(LicenseStatus pStatus,
   			string pProductCode);
		 
        MeldaZa.CoreAssets.Licensing.Internals.LicensingCode Register(string pValue);
		#endregion Methods
    }
}
