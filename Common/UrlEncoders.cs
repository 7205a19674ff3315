/*
 * Defines IBase64UrlEncoder implementations for the JWT library that wrap JwtBase64UrlEncoder and
 * add marker characters taken from KeyMarkers: one trailing, one leading, or one at each end.
 * Encode adds the marker to the standard Base64Url text. Decode returns null when the expected
 * marker is missing and otherwise strips it before decoding, so each encoder reads only tokens
 * written with the same marker layout. The markers are looked up from KeyMarkers on every access.
 * An empty input makes First() or Last() throw InvalidOperationException.
 */
using System;
using System.Linq;
using JWT;

namespace Tool.Common
{
    /// <summary>
    /// The trailing marker is the first character of KeyMarkers.G1().
    /// </summary>
    internal class SuffixEncoder : IBase64UrlEncoder
    {
        private char C
        {
            get
            {
                return KeyMarkers.G1()[0];
            }
        }

        public byte[] Decode(string input)
        {
            // A token without the trailing marker gives null instead of an exception.
            if (input.Last() != C)
            {
                return null;
            }
            return new JwtBase64UrlEncoder().Decode(input.Substring(0, input.Length - 1));
        }

        public string Encode(byte[] input)
        {
            string _s = new JwtBase64UrlEncoder().Encode(input);
            return String.Format("{0}{1}", _s, C);
        }
    }

    /// <summary>
    /// The trailing marker is supplied by the caller and fixed for the life of the instance, so the
    /// same encoder can be reused with any character.
    /// </summary>
    internal class ParameterSuffixEncoder : IBase64UrlEncoder
    {
        private char C { get; set; }
        public ParameterSuffixEncoder(char c)
        {
            C = c;
        }
        public byte[] Decode(string input)
        {
            if (input.Last() != C)
            {
                return null;
            }
            return new JwtBase64UrlEncoder().Decode(input.Substring(0, input.Length - 1));
        }

        public string Encode(byte[] input)
        {
            string _s = new JwtBase64UrlEncoder().Encode(input);
            return String.Format("{0}{1}", _s, C);
        }
    }

    /// <summary>
    /// The trailing marker is KeyMarkers.G3()[1], the same character AltPrefixEncoder puts at the
    /// front.
    /// </summary>
    internal class ContainsMarkerEncoder : IBase64UrlEncoder
    {
        private char C
        {
            get
            {
                return KeyMarkers.G3()[1];
            }
        }
        public byte[] Decode(string input)
        {
            // Decode only checks that the marker appears somewhere, ignoring case, then drops the
            // final character, which is where Encode places it.
            if (input.IndexOf(C.ToString(), StringComparison.OrdinalIgnoreCase) == -1)
            {
                return null;
            }
            return new JwtBase64UrlEncoder().Decode(input.Substring(0, input.Length - 1));
        }

        public string Encode(byte[] input)
        {
            string _s = new JwtBase64UrlEncoder().Encode(input);
            return String.Format("{0}{1}", _s, C);
        }
    }

    /// <summary>
    /// The leading marker is the first character of KeyMarkers.G4().
    /// </summary>
    internal class PrefixEncoder : IBase64UrlEncoder
    {
        private char C
        {
            get
            {
                return KeyMarkers.G4()[0];
            }
        }
        public byte[] Decode(string input)
        {
            if (input.First() != C)
            {
                return null;
            }
            // Skips the first character and keeps the rest.
            return new JwtBase64UrlEncoder().Decode(input.Substring(1, input.Length - 1));
        }

        public string Encode(byte[] input)
        {
            string _s = new JwtBase64UrlEncoder().Encode(input);
            return String.Format("{0}{1}", C, _s);
        }
    }
    /// <summary>
    /// Uses two characters from KeyMarkers.G5(): C[1] leads and C[0] trails.
    /// </summary>
    internal class WrapEncoder : IBase64UrlEncoder
    {
        private char[] C
        {
            get
            {
                return KeyMarkers.G5().ToArray();
            }
        }

        public byte[] Decode(string input)
        {
            if (input.Last() != C[0] || input.First() != C[1])
            {
                return null;
            }
            // Removes exactly one character from each end.
            return new JwtBase64UrlEncoder().Decode(input.Substring(1, input.Length - 2));
        }

        public string Encode(byte[] input)
        {
            string _s = new JwtBase64UrlEncoder().Encode(input);
            return String.Format("{0}{1}{2}", C[1], _s, C[0]);
        }
    }

    /// <summary>
    /// The trailing marker is the second character of KeyMarkers.G1().
    /// </summary>
    internal class AltSuffixEncoder : IBase64UrlEncoder
    {
        private char C
        {
            get
            {
                return KeyMarkers.G1()[1];
            }
        }
        public byte[] Decode(string input)
        {
            if (input.Last() != C)
            {
                return null;
            }
            return new JwtBase64UrlEncoder().Decode(input.Substring(0, input.Length - 1));
        }

        public string Encode(byte[] input)
        {
            string _s = new JwtBase64UrlEncoder().Encode(input);
            return String.Format("{0}{1}", _s, C);
        }
    }

    /// <summary>
    /// The trailing marker is the first character of KeyMarkers.G2().
    /// </summary>
    internal class SecondSuffixEncoder : IBase64UrlEncoder
    {
        private char C
        {
            get
            {
                return KeyMarkers.G2()[0];
            }
        }
        public byte[] Decode(string input)
        {
            if (input.Last() != C)
            {
                return null;
            }
            return new JwtBase64UrlEncoder().Decode(input.Substring(0, input.Length - 1));
        }

        public string Encode(byte[] input)
        {
            string _s = new JwtBase64UrlEncoder().Encode(input);
            return String.Format("{0}{1}", _s, C);
        }
    }

    /// <summary>
    /// The leading marker is KeyMarkers.G3()[1].
    /// </summary>
    internal class AltPrefixEncoder : IBase64UrlEncoder
    {
        private char C
        {
            get
            {
                return KeyMarkers.G3()[1];
            }
        }
        public byte[] Decode(string input)
        {
            if (input.First() != C)
            {
                return null;
            }
            return new JwtBase64UrlEncoder().Decode(input.Substring(1, input.Length - 1));
        }

        public string Encode(byte[] input)
        {
            string _s = new JwtBase64UrlEncoder().Encode(input);
            return String.Format("{0}{1}", C, _s);
        }
    }

    /// <summary>
    /// Has the same layout as WrapEncoder but takes its two characters from KeyMarkers.G4(), so
    /// G4()[0] trails here while PrefixEncoder uses it as a leading marker.
    /// </summary>
    internal class AltWrapEncoder : IBase64UrlEncoder
    {
        private char[] C
        {
            get
            {
                return KeyMarkers.G4().ToCharArray();
            }
        }
        public byte[] Decode(string input)
        {
            if (input.First() != C[1] || input.Last() != C[0])
            {
                return null;
            }
            return new JwtBase64UrlEncoder().Decode(input.Substring(1, input.Length - 2));
        }

        public string Encode(byte[] input)
        {
            string _s = new JwtBase64UrlEncoder().Encode(input);
            return String.Format("{0}{1}{2}", C[1], _s, C[0]);
        }
    }

    /// <summary>
    /// The trailing marker is KeyMarkers.G5()[1], the character WrapEncoder places at the front.
    /// </summary>
    internal class ThirdSuffixEncoder : IBase64UrlEncoder
    {
        private char C
        {
            get
            {
                return KeyMarkers.G5()[1];
            }
        }

        public byte[] Decode(string input)
        {
            if (input.Last() != C)
            {
                return null;
            }
            return new JwtBase64UrlEncoder().Decode(input.Substring(0, input.Length - 1));
        }

        public string Encode(byte[] input)
        {
            string _s = new JwtBase64UrlEncoder().Encode(input);
            return String.Format("{0}{1}", _s, C);
        }
    }
}
