/*
 * Checks that GlobalFunctions.Encrypt_CBC_256 returns base64 AES-CBC ciphertext that .NET's Aes
 * decrypts back to the password when the key and IV are built the same way.
 */
using System.Security.Cryptography;
using System.Text;
using ObveRia.Util;
using Xunit;

namespace ObveRia.Tests;

public class SharedCoreUtilTests
{
    [Fact]
    public void PasswordIsAes256CbcOfTheZeroPaddedKeyAndIv()
    {
        string cipher = GlobalFunctions.Encrypt_CBC_256("Passw0rd!", "ENCRYPTION_KEY_PLACEHOLDER", "ENCRYPTION_IV_PLACEHOLDER");

        // The key string's UTF-8 bytes fill a 32-byte array from the start, with zeros after them.
        // CopyTo throws if they exceed 32 bytes.
        var key = new byte[32];
        var iv = new byte[16];
        Encoding.UTF8.GetBytes("ENCRYPTION_KEY_PLACEHOLDER").CopyTo(key, 0);
        // Only the first 16 bytes of the IV string are used; Array.Copy throws if it gives fewer.
        Array.Copy(Encoding.UTF8.GetBytes("ENCRYPTION_IV_PLACEHOLDER"), iv, 16);
        using var aes = Aes.Create();
        aes.Key = key;
        // DecryptCbc removes PKCS7 padding by default, so the ciphertext must carry that padding.
        Assert.Equal("Passw0rd!", Encoding.UTF8.GetString(aes.DecryptCbc(Convert.FromBase64String(cipher), iv)));
    }
}
