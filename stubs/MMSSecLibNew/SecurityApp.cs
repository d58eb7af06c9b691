// Stand-in for the company's security library MMSSecLibNew, which cannot be had here.
// Its scheme is this project's own: PWDUnit holds the Base64 of the password's UTF-8 bytes,
// each XORed with the unit code's bytes in turn.
using System;
using System.Text;

namespace MMSSecLibNew
{
    public class SecurityApp
    {
        public string DecodeDBase(ref string kodeUnit, ref string pwdUnit)
        {
            byte[] key = Encoding.UTF8.GetBytes(kodeUnit);
            byte[] data = Convert.FromBase64String(pwdUnit);
            for (int i = 0; i < data.Length; i++)
            {
                data[i] ^= key[i % key.Length];
            }
            return Encoding.UTF8.GetString(data);
        }
    }
}
