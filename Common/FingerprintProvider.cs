/*
 * Computes a hardware fingerprint exactly as DeviceKeyProvider.DeviceKey does: processor ID plus
 * motherboard serial, SHA-256 to Base64Url, then MD5, with KeyParts.A5() used when the hash is
 * blank, and the result wrapped by KeyParts.A3() and A4(). The result is cached in this class's
 * own static field, so the two classes do not share a cache.
 */
using System;
using EasyEncryption;
using DeviceId;
using DeviceId.Encoders;
using DeviceId.Formatters;
using System.Security.Cryptography;

namespace Tool.Common
{
    /// <summary>
    /// cpu核心唯一标识
    /// </summary>
    internal class FingerprintProvider
    {
        private static string _cpuId { get; set; }
        internal static string Fingerprint
        {
            get
            {
                if (!String.IsNullOrWhiteSpace(_cpuId))
                {
                    return _cpuId;
                }
                var _id = new DeviceIdBuilder()
                    .AddProcessorId()
                    .AddMotherboardSerialNumber()
                    .UseFormatter(new HashDeviceIdFormatter(SHA256.Create, new Base64UrlByteArrayEncoder()))
                    .ToString();
                _id = EasyEncryption.MD5.ComputeMD5Hash(_id);
                if (String.IsNullOrWhiteSpace(_id))
                {
                    _id = KeyParts.A5();
                }
                _cpuId = KeyParts.A3() + _id + KeyParts.A4();
                return _cpuId;
            }
        }

    }
}
