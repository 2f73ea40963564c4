/*
 * Makes random passwords from a cryptographic random source. Either a mask gives one character
 * class per position (n = number, A = upper case letter, a = lower case letter, c = complex
 * character, anything else is copied as it is), or the length is drawn between Minimum and
 * Maximum and every enabled class appears at least once.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace Belveza.Security
{
    public class PasswordGenerator
    {
        private const string LOWER = "abcdefghijklmnopqrstuvwxyz";
        private const string UPPER = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
        private const string NUMBERS = "0123456789";
        private const string COMPLEX = "!#$%&()*+-./:;<=>?@[]_{}~";

        public int Minimum { get; set; } = 8;
        public int Maximum { get; set; } = 12;
        public bool UseComplex { get; set; } = true;
        public bool UseLowerLetters { get; set; } = true;
        public bool UseUpperCaseLetters { get; set; } = true;
        public bool UseNumbers { get; set; } = true;
        public string Mask { get; set; }

        public string Generate()
        {
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
            {
                StringBuilder sb = new StringBuilder();
                if (!string.IsNullOrEmpty(Mask))
                {
                    foreach (char m in Mask)
                    {
                        switch (m)
                        {
                            case 'n': sb.Append(Pick(rng, NUMBERS)); break;
                            case 'A': sb.Append(Pick(rng, UPPER)); break;
                            case 'a': sb.Append(Pick(rng, LOWER)); break;
                            case 'c': sb.Append(Pick(rng, COMPLEX)); break;
                            default: sb.Append(m); break;
                        }
                    }
                    return sb.ToString();
                }

                List<string> classes = new List<string>();
                if (UseLowerLetters) classes.Add(LOWER);
                if (UseUpperCaseLetters) classes.Add(UPPER);
                if (UseNumbers) classes.Add(NUMBERS);
                if (UseComplex) classes.Add(COMPLEX);
                if (classes.Count == 0)
                    throw new InvalidOperationException("No character class is enabled for the password");

                int min = Math.Max(Minimum, classes.Count);
                int max = Math.Max(Maximum, min);
                int length = min + Next(rng, max - min + 1);

                List<char> chars = new List<char>();
                foreach (string cls in classes)
                    chars.Add(Pick(rng, cls));
                string all = string.Concat(classes);
                while (chars.Count < length)
                    chars.Add(Pick(rng, all));

                // shuffle, so the first characters do not follow the class order
                for (int i = chars.Count - 1; i > 0; i--)
                {
                    int j = Next(rng, i + 1);
                    char t = chars[i]; chars[i] = chars[j]; chars[j] = t;
                }
                return new string(chars.ToArray());
            }
        }

        private static char Pick(RandomNumberGenerator rng, string set)
        {
            return set[Next(rng, set.Length)];
        }

        /// <summary>
        /// Uniform number in [0, count) by rejection of the biased top range.
        /// </summary>
        private static int Next(RandomNumberGenerator rng, int count)
        {
            byte[] buf = new byte[4];
            uint limit = uint.MaxValue - (uint.MaxValue % (uint)count);
            uint v;
            do
            {
                rng.GetBytes(buf);
                v = BitConverter.ToUInt32(buf, 0);
            } while (v >= limit);
            return (int)(v % (uint)count);
        }
    }
}
