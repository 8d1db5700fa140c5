// Stands in for the Easy Save asset (EasySave): saves and loads strings, ints and arrays, one value a
// file, under Application.persistentDataPath. With encryptionOn the file is enciphered with AES-GCM under
// a key derived from encryptionPassword, so a wrong password cannot read it back.
using System;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;

public static class EasySave
{
    public static bool encryptionOn;
    public static string encryptionPassword = "";

    static string PathOf(string fileName) { return Path.Combine(UnityEngine.Application.persistentDataPath, fileName); }

    public static bool fileExists(string fileName) { return File.Exists(PathOf(fileName)); }
    public static void deleteFile(string fileName) { if (fileExists(fileName)) File.Delete(PathOf(fileName)); }

    public static void saveString(string data, string fileName) { Write(fileName, data); }
    public static string loadString(string fileName) { return Read(fileName); }
    public static void saveInt(int data, string fileName) { Write(fileName, data.ToString(CultureInfo.InvariantCulture)); }
    public static int loadInt(string fileName) { string s = Read(fileName); return s == null ? 0 : int.Parse(s, CultureInfo.InvariantCulture); }

    public static void save(int[] data, string fileName) { Write(fileName, Join(data, v => v.ToString(CultureInfo.InvariantCulture))); }
    public static void save(float[] data, string fileName) { Write(fileName, Join(data, v => v.ToString("R", CultureInfo.InvariantCulture))); }
    public static void save(bool[] data, string fileName) { Write(fileName, Join(data, v => v ? "1" : "0")); }
    public static int[] loadIntArray(string fileName) { return Split(Read(fileName), s => int.Parse(s, CultureInfo.InvariantCulture)); }
    public static float[] loadFloatArray(string fileName) { return Split(Read(fileName), s => float.Parse(s, CultureInfo.InvariantCulture)); }
    public static bool[] loadBoolArray(string fileName) { return Split(Read(fileName), s => s == "1"); }

    static string Join<T>(T[] data, Func<T, string> format) { return string.Join(",", Array.ConvertAll(data, v => format(v))); }
    static T[] Split<T>(string text, Func<string, T> parse)
    {
        if (string.IsNullOrEmpty(text)) return new T[0];
        return Array.ConvertAll(text.Split(','), s => parse(s));
    }

    static void Write(string fileName, string text)
    {
        byte[] plain = Encoding.UTF8.GetBytes(text);
        File.WriteAllBytes(PathOf(fileName), encryptionOn ? Encrypt(plain) : plain);
    }

    /// <summary>Null when the file does not exist; throws CryptographicException when the password is wrong.</summary>
    static string Read(string fileName)
    {
        if (!fileExists(fileName)) return null;
        byte[] bytes = File.ReadAllBytes(PathOf(fileName));
        return Encoding.UTF8.GetString(encryptionOn ? Decrypt(bytes) : bytes);
    }

    const int SaltSize = 16, NonceSize = 12, TagSize = 16;
    static byte[] Key(byte[] salt)
    {
        return Rfc2898DeriveBytes.Pbkdf2(encryptionPassword ?? "", salt, 10000, HashAlgorithmName.SHA256, 32);
    }
    static byte[] Encrypt(byte[] plain)
    {
        byte[] salt = RandomNumberGenerator.GetBytes(SaltSize), nonce = RandomNumberGenerator.GetBytes(NonceSize);
        byte[] cipher = new byte[plain.Length], tag = new byte[TagSize];
        using (var aes = new AesGcm(Key(salt), TagSize)) aes.Encrypt(nonce, plain, cipher, tag);
        byte[] result = new byte[SaltSize + NonceSize + TagSize + cipher.Length];
        salt.CopyTo(result, 0); nonce.CopyTo(result, SaltSize); tag.CopyTo(result, SaltSize + NonceSize);
        cipher.CopyTo(result, SaltSize + NonceSize + TagSize);
        return result;
    }
    static byte[] Decrypt(byte[] data)
    {
        if (data.Length < SaltSize + NonceSize + TagSize) throw new CryptographicException("Not an encrypted save file");
        byte[] salt = data[..SaltSize], nonce = data[SaltSize..(SaltSize + NonceSize)];
        byte[] tag = data[(SaltSize + NonceSize)..(SaltSize + NonceSize + TagSize)], cipher = data[(SaltSize + NonceSize + TagSize)..];
        byte[] plain = new byte[cipher.Length];
        using (var aes = new AesGcm(Key(salt), TagSize)) aes.Decrypt(nonce, cipher, tag, plain);
        return plain;
    }
}
