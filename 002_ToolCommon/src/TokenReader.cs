using JWT;
using JWT.Serializers;
using System;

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
}
