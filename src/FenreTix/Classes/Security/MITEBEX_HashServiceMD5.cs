/*
 * Computes MD5 hashes of strings, files and byte arrays, all through one provider instance held by
 * the service. Strings come back as lowercase hex, while file and byte hashes are written as plain
 * decimal byte values, so the two formats differ for the same input.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using FenreTix.Classes.Services;

namespace FenreTix.Classes.Security
{
    [ComVisible(true)]
    public sealed class MITEBEX_HashServiceMD5 : MITEBEX_HashService
    {
        MD5CryptoServiceProvider x = new MD5CryptoServiceProvider();

        public MITEBEX_HashServiceMD5(MITEBEX_IService parent)
            : base(parent) { }

        public override string Name
        {
            get { return "MD5 hash provider"; }
        }

        public override string GetHashedString(string sourceString)
        {
            byte[] bs = System.Text.Encoding.UTF8.GetBytes(sourceString);
            bs = x.ComputeHash(bs);
            System.Text.StringBuilder s = new System.Text.StringBuilder();

            foreach (byte b in bs)
            {
                // Two lowercase hex digits per byte give a 32-character result; a byte of 10
                // becomes "0a".
                s.Append(b.ToString("x2").ToLower());
            }
            
            return s.ToString();
        }

        public string GetFileHash(string f)
        {
            // A missing path returns null instead of throwing.
            if (!System.IO.File.Exists(f))
                return null;

            using (System.IO.FileStream fs = new System.IO.FileStream(f,
                System.IO.FileMode.Open, System.IO.FileAccess.Read))
            {
                var hash = x.ComputeHash(fs);
                fs.Close();

                StringBuilder sb = new StringBuilder();

                foreach (byte b in hash)
                {
                    // Decimal with no padding: bytes 5 and 171 give "5171", so the length of the
                    // result varies with the digest.
                    sb.Append(b.ToString());
                }

                return sb.ToString();
            }
        }

        public string GetBytesHash(byte[] bytes)
        {
            var hash = x.ComputeHash(bytes);

            StringBuilder sb = new StringBuilder();

            foreach (byte b in hash)
            {
                sb.Append(b.ToString());
            }

            return sb.ToString();
        }
    }
}
