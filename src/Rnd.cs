using System;
using System.Security.Cryptography;

namespace ValroVex
{
    /// <summary>Generatore di numeri casuali e derivati</summary>
    internal sealed class Rnd : IComRnd
    {
        //--------- COSTRUZIONE
        // internal: non istanziabile fuori dal framework
        internal Rnd() { }

        //--------- SEQUENZE NUMERICHE RANDOM
        // Genera sequenza di byte casuali
        public static byte[] NextBytes(int length, Guid guid = default(Guid))
        {
            // Controlli iniziali
            if (length <= 0)
            {
                // A zero or negative length yields an empty array and never reaches the key
                // derivation.
                return new byte[0];
            }
            // Determina il valore di sale
            if (guid.IsEmpty())
            {
                // An empty guid is replaced by a fresh one, so callers omitting it get a different
                // sequence on each call; passing the same non-empty guid and length always returns
                // the same bytes.
                guid = Guid.NewGuid();
            }
            // The same 16 guid bytes serve as both password and salt of the derivation.
            byte[] arrayGuid = guid.ToByteArray();
            // Calcola il numero di iterazioni
            int iterations = 255 ^ (length & 0xff);
            foreach (var b in arrayGuid)
            {
                iterations ^= b;
            }
            // After the shift and the OR with 64 the count lies in 64..127, e.g. 0xB5 becomes 0x5A
            // then 0x5A | 0x40 = 0x5A (90).
            iterations >>= 1;
            iterations |= 64;
            // Generatore RFC2898 (PBKDF2) di derivazione di chiave
            byte[] bytes;
            using (var generator = new Rfc2898DeriveBytes(arrayGuid, arrayGuid, iterations))
            {
                bytes = generator.GetBytes(length);
            }
            // Ritorna il risultato
            return bytes;
        }
        // Genera sequenza di byte casuali con parametri dinamici
        byte[] IComRnd.NextBytes(int length, object guid)
        {
            // The object guid is converted through ToAny before the cast; a value that does not
            // convert to Guid makes the cast throw.
            return NextBytes(length, (Guid)guid.ToAny(null));
        }

        //--------- NUMERI RANDOM
        // Restituisce un numero intero casuale compreso in un intervallo
        public static int Next(int min, int max, Guid guid = default(Guid))
        {
            if (max == min)
            {
                return max;
            }
            if (max < min)
            {
                // Reversed bounds are swapped, so Next(10, 3) behaves like Next(3, 10).
                ValroVex.Any.Swap(ref min, ref max);
            }
            // The result is in [min, max): max itself is never returned. The uint is widened to
            // long so the modulo never sees a negative value; e.g. 4000000000 % 7 + 3 = 6.
            return (int)(((long)BitConverter.ToUInt32(NextBytes(4, guid), 0)) % (max - min) + min);
        }
        // Restituisce un numero intero casuale compreso in un intervallo con parametri dinamici
        int IComRnd.NextInRange(int min, int max, object guid)
        {
            return Next(min, max, (Guid)guid.ToAny(null));
        }
        // Restituisce un numero intero casuale compreso in un intervallo
        public static int Next(int max = 0, Guid guid = default(Guid))
        {
            // Zero or a negative max means the whole range 0..int.MaxValue-1.
            return Next(0, max > 0 ? max : int.MaxValue, guid);
        }
        // Restituisce un numero intero casuale compreso in un intervallo con parametri dinamici
        int IComRnd.Next(int max, object guid)
        {
            return Next(max, (Guid)guid.ToAny(null));
        }
        // Restituisce un numero decimale casuale compreso tra 0.0 e 1.0
        public static double NextDouble(Guid guid = default(Guid))
        {
            // Costante 2^53
            const ulong denom = 9007199254740992;
            // Keeping only the low 53 bits gives a value in [0.0, 1.0) that a double holds
            // exactly; 1.0 is never returned.
            return ((BitConverter.ToUInt64(NextBytes(8, guid), 0) & (denom - 1)) / ((double)denom));
        }
        // Restituisce un numero decimale casuale compreso tra 0.0 e 1.0 con parametri dinamici
        double IComRnd.NextDouble(object guid)
        {
            return NextDouble((Guid)guid.ToAny(null));
        }
        // Restituisce un valore vero/falso casuale
        public static bool NextBoolean(Guid guid = default(Guid))
        {
            // Half the byte range, 128..255, maps to true.
            return NextBytes(1, guid)[0] >= 128;
        }
        // Restituisce un valore vero/falso casuale con parametri dinamici
        bool IComRnd.NextBoolean(object guid)
        {
            return NextBoolean((Guid)guid.ToAny(null));
        }
        // Restituisce un valore DateTime casuale
        public static DateTime NextDateTime(Guid guid = default(Guid))
        {
            // Year spans 1950..2050. The day is drawn after year and month so DaysInMonth keeps it
            // valid, including 29 February in leap years.
            int year = 1950 + Next(101, guid);
            int month = Next(12, guid) + 1;
            // With the same non-empty guid every Next call here returns bytes from the same
            // derivation, so the parts are not independent draws.
            int day = Next(DateTime.DaysInMonth(year, month), guid) + 1;
            int hour = Next(24, guid);
            int minute = Next(60, guid);
            int second = Next(60, guid);
            return new DateTime(year, month, day, hour, minute, second);
        }
        // Restituisce un valore DateTime casuale con parametri dinamici
        DateTime IComRnd.NextDateTime(object guid)
        {
            return NextDateTime((Guid)guid.ToAny(null));
        }

        //--------- SEQUENZE DI CARATTERI
        // Genera stringa stringa random con caratteri predefiniti
        public static string NextString(string chars, int length, Guid guid = default(Guid))
        {
            // Controlli iniziali
            if (length <= 0)
            {
                return "";
            }
            if (chars.IsNullOrEmpty())
            {
                // A null or empty set falls back to digits plus upper and lower case letters.
                chars = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz";
            }
            int charsLength = chars.Length;
            // Genera stringa casuale
            char[] charsArray = new char[length];
            byte[] bytes = NextBytes(length, guid);
            for (int x = 0; x < length; x++)
            {
                // Byte modulo set length: sets whose length does not divide 256 favour the first
                // characters slightly.
                charsArray[x] = chars[bytes[x] % charsLength];
            }
            string res = new string(charsArray);
            return res;
        }
        // Genera stringa stringa random con caratteri predefiniti e parametri dinamici
        string IComRnd.NextStringWith(string chars, int length, object guid)
        {
            return NextString(chars, length, (Guid)guid.ToAny(null));
        }
        // Genera stringa stringa random alfanumerica
        public static string NextString(int length, Guid guid = default(Guid))
        {
            return NextString(null, length, guid);
        }
        // Genera stringa stringa random alfanumerica con parametri dinamici
        string IComRnd.NextString(int length, object guid)
        {
            return NextString(length, (Guid)guid.ToAny(null));
        }

        //--------- VARIANTI RND ID
        // Genera stringa random per un Id
        public static string NextId(RndIdType type, int length, Guid guid = default(Guid))
        {
            // Controlli iniziali
            if (length <= 0)
            {
                return "";
            }
            // Genera stringa temporanea pseudocasuale
            switch (type)
            {
                case RndIdType.Alphanumeric:
                    return NextString("0123456789abcdefghijklmnopqrstuvwxyz", length, guid);
                case RndIdType.Alphabetic:
                    return NextString("abcdefghijklmnopqrstuvwxyz", length, guid);
                case RndIdType.Numeric:
                    return NextString("0123456789", length, guid);
                case RndIdType.Hexadecimal:
                    // Two hex digits come from each byte, so an odd length asks for one extra byte
                    // and the last digit is cut; e.g. length 5 takes 3 bytes, 6 digits, then 5.
                    int remainder = length % 2;
                    string random = new BinaryData(NextBytes(length / 2 + remainder, guid)).Format("x02");
                    if (remainder != 0)
                    {
                        random = random.Substring(0, length);
                    }
                    return random;
                case RndIdType.VB6Misc: // Formato: yyMMddhhmmss+14Bytes
                    DateTime istante = DateTime.Now;
                    // The uppercase HH is the 24-hour clock, so the 12-character stamp tells
                    // morning from afternoon.
                    string istanteUniv = istante.ToString("yyMMddHHmmss");
                    int istanteUnivLength = istanteUniv.Length;
                    if (length > istanteUnivLength)
                    {
                        // Longer lengths append hex digits after the stamp to fill the rest.
                        return istanteUniv + NextId(RndIdType.Hexadecimal, length - istanteUnivLength, guid);
                    }
                    if (length < istanteUnivLength)
                    {
                        // Shorter lengths keep the rightmost digits of the stamp, e.g. length 4
                        // keeps minutes and seconds.
                        return istanteUniv.Substring(istanteUnivLength - length);
                    }
                    return istanteUniv;
                default:
                    // Unknown types yield an empty string.
                    return "";
            }
        }
        // Genera stringa random per un Id con parametri dinamici
        string IComRnd.NextIdAs(RndIdType type, int length, object guid)
        {
            return NextId(type, length, (Guid)guid.ToAny(null));
        }
        // Genera stringa random alfanumerica per un Id
        public static string NextId(int length, Guid guid = default(Guid))
        {
            return NextId(RndIdType.Alphanumeric, length, guid);
        }
        // Genera stringa random alfanumerica per un Id con parametri dinamici
        string IComRnd.NextId(int length, object guid)
        {
            return NextId(RndIdType.Alphanumeric, length, (Guid)guid.ToAny(null));
        }
    }
}
