using JWT;
using JWT.Serializers;
using System;
using System.Linq;

namespace Tool.Common
{
    internal class TokenReader
    {
        private JwtDecoder Decoder { get; }
        internal TokenReader(IJsonSerializer serializer, IBase64UrlEncoder urlEncoder)
        {
            JwtValidator validator = new JwtValidator(serializer, new UtcDateTimeProvider());
            Decoder = new JwtDecoder(serializer, validator, urlEncoder);
        }
        internal T GetModel<T>(string token, string key)
        {
            try
            {
                return Decoder.DecodeToObject<T>(token, key, true);
            }
            catch (Exception)
            {
                return default(T);
            }
        }
    }

    /// <summary>
    /// Reads licence codes. Their key is one of the program's hidden texts; while it is unknown
    /// (empty) no code is accepted.
    /// </summary>
    internal class TokenService
    {
        internal static T GetModel<T>(string code)
        {
            return TokenSerializer.De<T>(code, Digest.DigestText);
        }
    }

    /// <summary>
    /// Reads a token signed with the given key; an empty key accepts nothing.
    /// </summary>
    internal class TokenSerializer
    {
        internal static T De<T>(string token, string key)
        {
            if (string.IsNullOrEmpty(token) || string.IsNullOrEmpty(key))
            {
                return default(T);
            }
            return new TokenReader(new JsonNetSerializer(), new JwtBase64UrlEncoder()).GetModel<T>(token, key);
        }
    }

    /// <summary>
    /// JSON whose characters are shifted by the key, as session tokens carry it.
    /// </summary>
    internal class KeyedJsonSerializer : IJsonSerializer
    {
        private readonly int _key;
        private readonly JsonNetSerializer _json = new JsonNetSerializer();

        internal KeyedJsonSerializer(int key)
        {
            _key = key;
        }

        public string Serialize(object obj)
        {
            return new string(_json.Serialize(obj).Select(c => (char)(c + _key)).ToArray());
        }

        public T Deserialize<T>(string json)
        {
            return _json.Deserialize<T>(new string(json.Select(c => (char)(c - _key)).ToArray()));
        }
    }
}
