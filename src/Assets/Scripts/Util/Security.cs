/*
 * Encrypts a string with AES under a fresh random 16-character key and hides that key inside the
 * Base64 output, so Decrypt can recover it from the text alone; the key bytes also serve as the
 * IV.
 */
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public class Security
{
    private const string KeySeed = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789+/";

    public Security()
    {
    }

    public static string Encrypt(string input)
    {
        var key = RandomKey();
        var aes = new AesManaged();
        var iv = Encoding.UTF8.GetBytes(key);
        var encryptor = aes.CreateEncryptor(iv, iv);

        var originalBytes = Encoding.UTF8.GetBytes(input);
        var result1 = encryptor.TransformFinalBlock(originalBytes, 0, originalBytes.Length);

        var result2 = new StringBuilder(System.Convert.ToBase64String(result1));
        // The offset depends only on the Base64 length, and Decrypt finds the same one because
        // adding 16 key characters keeps length mod 16 unchanged: a 24-character result puts the
        // key at 8, and 40 % 16 is also 8.
        var insertPosition = result2.Length % 0x10;
        result2.Insert(insertPosition, key);
        return result2.ToString();
    }

    public static string Decrypt(string input)
    {
        var sb = new StringBuilder(input);
        var key = sb.ToString().Substring(sb.Length%0x10, 0x10);
        sb.Remove(sb.Length%0x10, 0x10);
        input = sb.ToString();
        var aes = new AesManaged();
        var iv = Encoding.UTF8.GetBytes(key);
        var decryptor = aes.CreateDecryptor(iv, iv);

        var buf = System.Convert.FromBase64String(input);
        var result1 = decryptor.TransformFinalBlock(buf, 0, buf.Length);

        var result2 = Encoding.UTF8.GetString(result1, 0, result1.Length);
        return result2;
    }

    private static string RandomKey()
    {
        var sb = new StringBuilder(0x10);
        var randomBytes = new byte[0x10];
        using (var rng = new RNGCryptoServiceProvider())
        {
            rng.GetBytes(randomBytes);
        }
        for (var num1 = 0; num1 < 0x10; num1++)
        {
            // KeySeed has 64 ASCII characters, so each byte picks one by value mod 64 and the 16
            // characters become exactly 16 UTF-8 bytes, an AES-128 key.
            sb.Append(KeySeed[randomBytes[num1] % KeySeed.Length]);
        }

        return sb.ToString();
    }
}
