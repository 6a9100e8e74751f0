/*
 * Encrypts and decrypts byte arrays with Rijndael in CBC mode and PKCS7 padding. The key and IV
 * are not stored. Each call derives them again with Rfc2898DeriveBytes from a password built from
 * the device's unique identifier and a fixed suffix. As a result, data only decrypts where the
 * same identifier is reported. Both methods must derive the bytes in the same order for a round
 * trip to work.
 */
using System.IO;
using System.Security.Cryptography;
using UnityEngine;

public class EncryptionHelper
{
    private static readonly byte[] Salt = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
    private static readonly string Password = SystemInfo.deviceUniqueIdentifier.Replace('0', '1') + "PASSWORD_SUFFIX";

    public static byte[] Encrypt(byte[] plain)
    {
        using (var rijndael = Rijndael.Create())
        {
            var rfc = new Rfc2898DeriveBytes(Password, Salt);
            // Successive GetBytes calls continue the same derived stream: the first 32 bytes
            // become the 256-bit key and the next 16 the IV, which also fixes the block size at
            // 128 bits.
            rijndael.Key = rfc.GetBytes(32);
            rijndael.IV = rfc.GetBytes(16);
            rijndael.Padding = PaddingMode.PKCS7;
            rijndael.Mode = CipherMode.CBC;
            using (var memoryStream = new MemoryStream())
            {
                using (var cryptoStream = new CryptoStream(memoryStream, rijndael.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    cryptoStream.Write(plain, 0, plain.Length);
                    // Close writes the final padded block before ToArray is read, and
                    // MemoryStream.ToArray still works after the stream is closed.
                    cryptoStream.Close();

                    return memoryStream.ToArray();
                }
            }
        }
    }
    
    public static byte[] Decrypt(byte[] cipher)
    {
        using (var rijndael = Rijndael.Create())
        {
            var rfc = new Rfc2898DeriveBytes(Password, Salt);
            rijndael.Key = rfc.GetBytes(32);
            rijndael.IV = rfc.GetBytes(16);
            rijndael.Padding = PaddingMode.PKCS7;
            rijndael.Mode = CipherMode.CBC;
            using (var memoryStream = new MemoryStream())
            {
                using (var cryptoStream = new CryptoStream(memoryStream, rijndael.CreateDecryptor(), CryptoStreamMode.Write))
                {
                    cryptoStream.Write(cipher, 0, cipher.Length);
                    // On decryption, Close checks the padding; a wrong key or damaged data usually
                    // throws a CryptographicException here.
                    cryptoStream.Close();

                    return memoryStream.ToArray();
                }
            }
        }
    }
}
