/*
 * Checks for and creates Windows registry subkeys below a given base key. CreateOrOpenKey uses
 * Exists to decide whether to create the key, then opens it for writing.
 */
using System;
using CoreUtilities;
using Microsoft.Win32;
using MeldaZa.CoreAssets.Infrastructure.Exceptions;

namespace StorageAccess
{
    internal static class RegistryHelper
    {
        public static bool Exists(RegistryKey baseKey, string path)
        {
            Guard.RequireNotNull(baseKey, nameof(baseKey), Component.StorageFile, "{B50D3AC5-2CC7-47C1-9D55-B739E545A1ED}");
            Guard.RequireNotEmpty(path, nameof(path), Component.StorageFile, "{6FCE2972-8F59-4765-AE0F-506FCBB83841}");

            // The opened key is disposed at once; only whether it exists is returned.
            using (var key = baseKey.OpenSubKey(path))
            {
                return key != null;
            }
        }

        public static RegistryKey CreateOrOpenKey(RegistryKey baseKey, string path)
        {
            Guard.RequireNotNull(baseKey, nameof(baseKey), Component.StorageFile, "{4CD1529A-D5AD-4A72-B30C-A8D6F5D1CE20}");

            // An empty path also throws ArgumentNullException here, not the Guard error used in
            // Exists.
            if (string.IsNullOrEmpty(path))
            {
                throw new ArgumentNullException(nameof(path));
            }

            if (!Exists(baseKey, path))
            {
                // The key returned by CreateSubKey is not kept; the key is opened again below.
                baseKey.CreateSubKey(path, RegistryKeyPermissionCheck.ReadWriteSubTree);
            }

            // Returns a writable key that the caller owns and must dispose.
            return baseKey.OpenSubKey(path, RegistryKeyPermissionCheck.ReadWriteSubTree);
        }
    }
}
