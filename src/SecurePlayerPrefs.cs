/*
 * Wraps PlayerPrefs so each entry is stored under a name made from an HMAC of its key, and its
 * value is AES-encrypted and followed by an HMAC over the key and the encrypted bytes. SetString
 * and GetString do all the work, and the int and bool helpers convert to and from strings around
 * them. A stored value that is missing, malformed or fails the HMAC comparison reads as the
 * caller's default. Upload is separate and only sends a cloud save when the player is signed in.
 */
using UnityEngine;
using System;
using System.Text;
using System.Security.Cryptography;

/// <summary>
/// PlayerPrefs that a player can't read or edit by hand: the key is stored as a keyed hash and the
/// value AES-encrypted with a random IV and signed with an HMAC over key and value. A value that
/// is missing or fails the check reads as the default.
/// </summary>
public static class SecurePlayerPrefs
{
    private static readonly byte[] encryptionKey = Derive("prefs-encryption");
    private static readonly byte[] signingKey = Derive("prefs-signature");

    /// <summary>
    /// SHA-256 yields 32 bytes, so each purpose gets its own 256-bit key: one for AES and one for
    /// the HMAC.
    /// </summary>
    private static byte[] Derive(string purpose)
    {
        using (SHA256 sha = SHA256.Create())
        {
            return sha.ComputeHash(Encoding.UTF8.GetBytes(purpose + ":k3Qv9Zr2Lw7Tx5Hb"));
        }
    }

    private static byte[] Sign(string key, byte[] data)
    {
        using (HMACSHA256 hmac = new HMACSHA256(signingKey))
        {
            byte[] keyBytes = Encoding.UTF8.GetBytes(key);
            // The key's bytes come first and the data follows, so a value copied under another key
            // fails the check.
            byte[] all = new byte[keyBytes.Length + data.Length];
            keyBytes.CopyTo(all, 0);
            data.CopyTo(all, keyBytes.Length);
            return hmac.ComputeHash(all);
        }
    }

    private static string StoredKey(string key)
    {
        // Only the first 16 of the 32 HMAC bytes are kept, written as 32 uppercase hex characters
        // once the dashes are removed.
        return BitConverter.ToString(Sign("key", Encoding.UTF8.GetBytes(key)), 0, 16).Replace("-", "");
    }

    public static void SetString(string key, string value)
    {
        using (Aes aes = Aes.Create())
        {
            aes.Key = encryptionKey;
            aes.GenerateIV();
            byte[] plain = Encoding.UTF8.GetBytes(value);
            byte[] cipher = aes.CreateEncryptor().TransformFinalBlock(plain, 0, plain.Length);
            // Layout is the 16-byte IV followed by the ciphertext. It is stored as base64 data, a
            // period, then the base64 MAC, and base64 never contains a period, so the reader's
            // split gives exactly two parts.
            byte[] data = new byte[16 + cipher.Length];
            aes.IV.CopyTo(data, 0);
            cipher.CopyTo(data, 16);
            byte[] mac = Sign(key, data);
            PlayerPrefs.SetString(StoredKey(key), Convert.ToBase64String(data) + "." + Convert.ToBase64String(mac));
        }
    }

    public static string GetString(string key, string defaultValue = "")
    {
        string stored = PlayerPrefs.GetString(StoredKey(key), "");
        string[] parts = stored.Split('.');
        // A missing entry comes back as an empty string, which splits into one part and so returns
        // the default.
        if (parts.Length != 2)
            return defaultValue;
        try
        {
            byte[] data = Convert.FromBase64String(parts[0]);
            // At least one byte must follow the IV. The MAC is compared before anything is
            // decrypted.
            if (data.Length <= 16 || Convert.ToBase64String(Sign(key, data)) != parts[1])
                return defaultValue;
            using (Aes aes = Aes.Create())
            {
                aes.Key = encryptionKey;
                byte[] iv = new byte[16];
                Array.Copy(data, iv, 16);
                aes.IV = iv;
                return Encoding.UTF8.GetString(aes.CreateDecryptor().TransformFinalBlock(data, 16, data.Length - 16));
            }
        }
        catch (Exception)
        {
            return defaultValue;
        }
    }

    public static void SetInt(string key, int value)
    {
        SetString(key, value.ToString());
    }

    public static int GetInt(string key, int defaultValue = 0)
    {
        int value;
        // A stored value that is not a number also gives the default.
        return int.TryParse(GetString(key, ""), out value) ? value : defaultValue;
    }

    public static void SetBool(string key, bool value)
    {
        SetString(key, value ? "1" : "0");
    }

    public static bool GetBool(string key, bool defaultValue = false)
    {
        string value = GetString(key, "");
        // An empty string gives the default, and any value other than "1" reads as false.
        return value == "" ? defaultValue : value == "1";
    }

    /// <summary>
    /// Uploads the cloud save of the current progress when the player is signed in.
    /// </summary>
    public static void Upload()
    {
        if (!Social.localUser.authenticated)
            return;
        new AndroidSaveSystem().SaveGame(new SaveDataBundle(), success => Debug.Log(success ? "Progress uploaded" : "Progress upload failed"));
    }
}
