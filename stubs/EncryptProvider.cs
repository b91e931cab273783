// Stand-in for the NETCore.Encrypt package, which no registry here serves: only the members this
// project calls, on System.Security.Cryptography.
using System;
using System.Security.Cryptography;
using System.Text;

namespace NETCore.Encrypt
{
    public static class EncryptProvider
    {
        public static string Base64Encrypt(string input)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(input));
        }

        // True only where sign (Base64) is a SHA-256 PKCS#1 v1.5 signature of the UTF-8 content,
        // checked against a PEM public key.
        public static bool RSAVerify(string content, string sign, string publicKey)
        {
            using var rsa = RSA.Create();
            rsa.ImportFromPem(publicKey);
            return rsa.VerifyData(Encoding.UTF8.GetBytes(content), Convert.FromBase64String(sign),
                HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        }
    }
}
