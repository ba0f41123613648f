namespace Pelranix.Components.Extensions.Classes.Licensing
{
    /// <summary>
    /// Output is Base64 of [32-byte salt][32-byte IV][ciphertext]; Encrypt and Decrypt must agree
    /// on this layout and on every setting below, or existing licence files stop decrypting.
    /// </summary>
    public static class StringCipher
    {
        // This constant is used to determine the keysize of the encryption algorithm in bits.
        // We divide this by 8 within the code below to get the equivalent number of bytes.
        private const int Keysize = 256;

        // This constant determines the number of iterations for the password bytes generation function.
        private const int DerivationIterations = 1000;

        public static string Encrypt(string plainText, string passPhrase)
        {
            // Salt and IV is randomly generated each time, but is preprended to encrypted cipher text
            // so that the same Salt and IV values can be used when decrypting.  
            var saltStringBytes = Generate256BitsOfRandomEntropy();
            var ivStringBytes = Generate256BitsOfRandomEntropy();
            var plainTextBytes = System.Text.Encoding.UTF8.GetBytes(plainText);
            // PBKDF2 stretches the passphrase with the fresh salt, so the same passphrase yields a
            // different key on each call.
            using (var password = new System.Security.Cryptography.Rfc2898DeriveBytes(passPhrase, saltStringBytes, DerivationIterations))
            {
                var keyBytes = password.GetBytes(Keysize / 8);
                using (var symmetricKey = new System.Security.Cryptography.RijndaelManaged())
                {
                    // Keysize also sets the block size, so the IV is 32 bytes and PKCS7 pads to
                    // 32-byte blocks: 10 plaintext bytes become 32 cipher bytes, 96 bytes in all,
                    // 128 Base64 characters. Padding always adds at least one byte, so 32
                    // plaintext bytes become 64.
                    symmetricKey.BlockSize = Keysize;
                    symmetricKey.Mode = System.Security.Cryptography.CipherMode.CBC;
                    symmetricKey.Padding = System.Security.Cryptography.PaddingMode.PKCS7;
                    using (var encryptor = symmetricKey.CreateEncryptor(keyBytes, ivStringBytes))
                    {
                        using (var memoryStream = new System.IO.MemoryStream())
                        {
                            using (var cryptoStream = new System.Security.Cryptography.CryptoStream(memoryStream, encryptor, System.Security.Cryptography.CryptoStreamMode.Write))
                            {
                                cryptoStream.Write(plainTextBytes, 0, plainTextBytes.Length);
                                cryptoStream.FlushFinalBlock();
                                // Create the final bytes as a concatenation of the random salt bytes, the random iv bytes and the cipher bytes.
                                var cipherTextBytes = saltStringBytes;
                                cipherTextBytes = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Concat(cipherTextBytes, ivStringBytes));
                                cipherTextBytes = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Concat(cipherTextBytes, memoryStream.ToArray()));
                                memoryStream.Close();
                                cryptoStream.Close();
                                // Because salt and IV are random, encrypting the same text twice
                                // gives different strings; compare decrypted text, not ciphertext.
                                return System.Convert.ToBase64String(cipherTextBytes);
                            }
                        }
                    }
                }
            }
        }

        public static string Decrypt(string cipherText, string passPhrase)
        {
            // Get the complete stream of bytes that represent:
            // [32 bytes of Salt] + [32 bytes of IV] + [n bytes of CipherText]
            var cipherTextBytesWithSaltAndIv = System.Convert.FromBase64String(cipherText);

            // Get the saltbytes by extracting the first 32 bytes from the supplied cipherText bytes.
            var saltStringBytes = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Take(cipherTextBytesWithSaltAndIv, Keysize / 8));
            // Get the IV bytes by extracting the next 32 bytes from the supplied cipherText bytes.
            var ivStringBytes = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Take(System.Linq.Enumerable.Skip(cipherTextBytesWithSaltAndIv, Keysize / 8), Keysize / 8));
            // Get the actual cipher text bytes by removing the first 64 bytes from the cipherText string.
            var cipherTextBytes = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Take(System.Linq.Enumerable.Skip(cipherTextBytesWithSaltAndIv, (Keysize / 8) * 2), cipherTextBytesWithSaltAndIv.Length - ((Keysize / 8) * 2)));

            // The same salt, passphrase and iteration count rebuild the key Encrypt used.
            using (var password = new System.Security.Cryptography.Rfc2898DeriveBytes(passPhrase, saltStringBytes, DerivationIterations))
            {
                var keyBytes = password.GetBytes(Keysize / 8);
                using (var symmetricKey = new System.Security.Cryptography.RijndaelManaged())
                {
                    symmetricKey.BlockSize = Keysize;
                    symmetricKey.Mode = System.Security.Cryptography.CipherMode.CBC;
                    symmetricKey.Padding = System.Security.Cryptography.PaddingMode.PKCS7;
                    using (var decryptor = symmetricKey.CreateDecryptor(keyBytes, ivStringBytes))
                    {
                        using (var memoryStream = new System.IO.MemoryStream(cipherTextBytes))
                        {
                            using (var cryptoStream = new System.Security.Cryptography.CryptoStream(memoryStream, decryptor, System.Security.Cryptography.CryptoStreamMode.Read))
                            {
                                // Padding only adds bytes, so the ciphertext length bounds the
                                // plaintext; decryptedByteCount trims the buffer when decoding.
                                var plainTextBytes = new byte[cipherTextBytes.Length];
                                var decryptedByteCount = cryptoStream.Read(plainTextBytes, 0, plainTextBytes.Length);
                                memoryStream.Close();
                                cryptoStream.Close();
                                return System.Text.Encoding.UTF8.GetString(plainTextBytes, 0, decryptedByteCount);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Used for both salt and IV; 32 bytes equals Keysize / 8, which Decrypt uses to slice them
        /// back out.
        /// </summary>
        private static byte[] Generate256BitsOfRandomEntropy()
        {
            var randomBytes = new byte[32]; // 32 Bytes will give us 256 bits.
            using (var rngCsp = new System.Security.Cryptography.RNGCryptoServiceProvider())
            {
                // Fill the array with cryptographically secure random bytes.
                rngCsp.GetBytes(randomBytes);
            }
            return randomBytes;
        }
    }
}
