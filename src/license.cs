/*
 * Exposes installation and licensing values held in RegistryState under readable names. It derives
 * the remaining days and validity by comparing the expiration time with the local clock. Each
 * property reads through on every access, and only ExpirationOverride writes back, to
 * RegistryState.LastUpdated.
 */
using System;
using App.Assemblies;

public static class license
{
    public static Microsoft.Win32.RegistryKey LicenseRegistry
    {
        get
        {
            return RegistryState.Key;
        }
    }

    public static string pth_install
    {
        get
        {
            return RegistryState.KeyPath;
        }
    }

    internal static object LicenseHandle
    {
        get
        {
            return RegistryState.CachedValue;
        }
    }

    internal static object LicenseToken
    {
        get
        {
            return RegistryState.ReadValue;
        }
    }

    internal static object LicenseData
    {
        get
        {
            return RegistryState.StateValue;
        }
    }

    public static DateTime dt_install
    {
        get
        {
            return RegistryState.StartTime;
        }
    }

    internal static object LicenseCache
    {
        get
        {
            return RegistryState.PendingValue;
        }
    }

    internal static object LicenseFlag
    {
        get
        {
            return RegistryState.FallbackValue;
        }
    }

    public static DateTime dt_expired
    {
        get
        {
            return RegistryState.EndTime;
        }
    }

    internal static DateTime ExpirationOverride
    {
        get
        {
            return RegistryState.LastUpdated;
        }
        set
        {
            RegistryState.LastUpdated = value;
        }
    }

    public static int rest_days()
    {
        // TimeSpan.Days truncates toward zero, so 1.9 days left gives 1, and 12 hours past expiry
        // still gives 0.
        TimeSpan ts = dt_expired - DateTime.Now;
        return ts.Days;
    }

    public static bool is_valid()
    {
        TimeSpan ts = dt_expired - DateTime.Now;
        // Because of that truncation, the result stays true for up to a day after dt_expired.
        return ts.Days >= 0;
    }
}
