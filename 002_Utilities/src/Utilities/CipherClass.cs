/*
 * Encrypts and decrypts strings with Rijndael using a key and IV derived by PBKDF2 from one entry
 * of a password list, and computes lowercase hex digests. Callers pick a password by index;
 * Encrypt returns an empty string and Decrypt returns its input unchanged when anything fails, so
 * neither throws. Because key and IV depend only on the password, encrypting the same text with
 * the same index gives the same Base64 text, which lets callers compare ciphertexts directly.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Utilities
{
    public class CipherClass
    {
        public static string Encrypt(string text, int index)
        {
            try
            {
                // An index outside the passwords array throws here and is caught, giving
                // string.Empty.
                return EncryptString(text, passwords[index]);
            }
            catch
            {
                return string.Empty;
            }
        }
        public static string Decrypt(string text, int index)
        {
            try
            {
                return DecryptString(text, passwords[index]);
            }
            catch
            {
                // Returning the input lets plaintext or undecodable values pass through; a Base64
                // format error or a CryptographicException from a wrong password ends up here.
                return text;
            }
        }
        public static string Encrypt(string text)
        {
            // Index 0 is the default password for both overloads without an index.
            return Encrypt(text, 0);
        }
        public static string Decrypt(string text)
        {
            return Decrypt(text, 0);
        }

        public static string GetSHA256Hash(string text)
        {
            var data = Encoding.UTF8.GetBytes(text);
            var sha256 = new SHA256Managed();
            var shabuf = sha256.ComputeHash(data);
            sha256.Clear();
            // BitConverter yields uppercase pairs joined by dashes, e.g. "AB-0F"; lowering and
            // removing dashes gives "ab0f", so the 32-byte SHA-256 digest becomes 64 characters.
            return BitConverter.ToString(shabuf).ToLower().Replace("-", "");
        }
        public static string GetSHA1Hash(string text)
        {
            var data = Encoding.UTF8.GetBytes(text);
            var sha1 = new SHA1Managed();
            var shabuf = sha1.ComputeHash(data);
            sha1.Clear();
            // Same formatting as GetSHA256Hash; the 20-byte SHA-1 digest gives 40 hex characters.
            return BitConverter.ToString(shabuf).ToLower().Replace("-", "");
        }
        public static string GetMD5Hash(string text)
        {
            var data = Encoding.UTF8.GetBytes(text);
            var md5 = new MD5CryptoServiceProvider();
            var buffer = md5.ComputeHash(data);
            md5.Clear();
            // Same formatting again; the 16-byte MD5 digest gives 32 hex characters.
            return BitConverter.ToString(buffer).ToLower().Replace("-", "");
        }


        /// <summary>
        /// 指定された文字列を暗号化します。
        /// </summary>
        /// <param name="sourceString">暗号化する文字列</param>
        /// <param name="password">パスワード</param>
        /// <returns>暗号化された文字列</returns>
        public static string EncryptString(string sourceString, string password)
        {
            //RijndaelManagedオブジェクトを作成
            var rijndael = new RijndaelManaged();

            byte[] key, iv;
            // RijndaelManaged defaults to a 256-bit key and 128-bit block, so this asks for 32 key
            // bytes and a 16-byte IV; with the default CBC mode and PKCS7 padding the output
            // length is the next multiple of 16 above the UTF-8 length, e.g. 4 bytes become 16
            // bytes and 24 Base64 characters.
            GenerateKeyFromPassword(password, rijndael.KeySize, out key, rijndael.BlockSize, out iv);
            rijndael.Key = key;
            // The IV is read from the derived byte stream after the key, so both come from one
            // continuous PBKDF2 output; swapping the two GetBytes calls in GenerateKeyFromPassword
            // would change both and make existing ciphertext unreadable.
            rijndael.IV = iv;

            //文字列をバイト配列に変換
            byte[] strBytes = Encoding.UTF8.GetBytes(sourceString);
            //対称暗号化オブジェクトの作成
            var encryptor = rijndael.CreateEncryptor();

            //バイト配列を暗号化する
            byte[] encBytes = encryptor.TransformFinalBlock(strBytes, 0, strBytes.Length);
            //閉じる
            encryptor.Dispose();

            //バイト配列を文字列に変換して返す
            return Convert.ToBase64String(encBytes);
        }

        /// <summary>
        /// 指定された文字列を復号化します。
        /// </summary>
        /// <param name="sourceString">復号化する文字列</param>
        /// <param name="password">パスワード</param>
        /// <returns>復号化された文字列</returns>
        public static string DecryptString(string sourceString, string password)
        {
            //RijndaelManagedオブジェクトを作成
            var rijndael = new RijndaelManaged();

            //.NETのバグを回避するため、先に鍵を確定させておく
            byte[] key, iv;
            // Key and IV must be derived exactly as in EncryptString, with the same sizes and
            // password, or TransformFinalBlock throws or returns wrong bytes.
            GenerateKeyFromPassword(password, rijndael.KeySize, out key, rijndael.BlockSize, out iv);
            rijndael.Key = key;
            rijndael.IV = iv;

            //文字列をバイト配列に戻す
            byte[] strBytes = Convert.FromBase64String(sourceString);

            //対称暗号化オブジェクトの作成
            var decryptor = rijndael.CreateDecryptor();

            //バイト配列を復号化する
            //変換できないバイトがある場合は、System.Security.Cryptography.CryptographicExceptionが発生する
            //パスワードが間違っている時は、System.Security.Cryptography.CryptographicExceptionが発生する
            byte[] destBytes = decryptor.TransformFinalBlock(strBytes, 0, strBytes.Length);
            //閉じる
            decryptor.Dispose();

            //バイト配列を文字列に戻して返す
            return Encoding.UTF8.GetString(destBytes);
        }

        /// <summary>
        /// パスワードから共有鍵と初期化ベクタを生成する
        /// </summary>
        /// <param name="password">基になるパスワード</param>
        /// <param name="keySize">共有鍵のサイズ（ビット）</param>
        /// <param name="key">作成された共有鍵</param>
        /// <param name="blockSize">初期化ベクタのサイズ（ビット）</param>
        /// <param name="iv">作成された初期化ベクタ</param>
        private static void GenerateKeyFromPassword(string password, int keySize, out byte[] key, int blockSize, out byte[] iv)
        {
            //パスワードから共有鍵と初期化ベクタを作成
            //saltを決める（ランダムな文字数にするのが望ましい）
            byte[] salt = Encoding.UTF8.GetBytes("SALT_PLACEHOLDER");
            //Rfc2898DeriveBytesオブジェクトを作成する
            var deriveBytes = new Rfc2898DeriveBytes(password, salt);
            //Rfc2898DeriveBytesは反復処理回数を指定できる。デフォルトで1000回。
            deriveBytes.IterationCount = 1000;

            //共有鍵を作成
            key = deriveBytes.GetBytes(keySize / 8);
            //初期化ベクタを作成
            iv = deriveBytes.GetBytes(blockSize / 8);
        }

        /// <summary>
        /// Splitting on commas gives ten entries, indexes 0 to 9; the overloads without an index
        /// use entry 0, and the automatic-mode argument uses entry 7.
        /// </summary>
        private static string[] passwords = "PASSWORD_PLACEHOLDER_0,PASSWORD_PLACEHOLDER_1,PASSWORD_PLACEHOLDER_2,PASSWORD_PLACEHOLDER_3,PASSWORD_PLACEHOLDER_4,PASSWORD_PLACEHOLDER_5,PASSWORD_PLACEHOLDER_6,PASSWORD_PLACEHOLDER_7,PASSWORD_PLACEHOLDER_8,PASSWORD_PLACEHOLDER_9".Split(',');
    }
}
