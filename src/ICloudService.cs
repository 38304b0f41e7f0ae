/*
 * Thin static bridge to native iCloud key-value functions linked into the iOS player under
 * "__Internal". Each setter writes and then synchronizes, and GetInt synchronizes before reading,
 * so every public call pairs a store access with a sync.
 */
using System.Runtime.InteropServices;
using UnityEngine;

public class ICloudService
{
    /// <summary>
    /// Declared with "__Internal", so the symbols are resolved from the player's own binary rather
    /// than from a separate library.
    /// </summary>
    [DllImport("__Internal")]
    private static extern void iCloudKV_Synchronize();

    [DllImport("__Internal")]
    private static extern void iCloudKV_SetInt(string key, int value);

    [DllImport("__Internal")]
    private static extern void iCloudKV_SetFloat(string key, float value);

    [DllImport("__Internal")]
    private static extern int iCloudKV_GetInt(string key);

    [DllImport("__Internal")]
    private static extern float iCloudKV_GetFloat(string key);

    [DllImport("__Internal")]
    private static extern void iCloudKV_Reset();

    public static void SetInt(string key, int value)
    {
        iCloudKV_SetInt(key, value);
        iCloudKV_Synchronize();
    }

    public static void SetFloat(string key, float value)
    {
        iCloudKV_SetFloat(key, value);
        iCloudKV_Synchronize();
    }

    public static int GetInt(string key)
    {
        iCloudKV_Synchronize();
        return iCloudKV_GetInt(key);
    }
}
