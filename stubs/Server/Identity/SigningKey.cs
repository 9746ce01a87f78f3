// Stand-in for the sign-in provider's signing key: an RSA key made at start, published as JWKS.
using System.Security.Cryptography;
using Microsoft.IdentityModel.Tokens;

namespace SELVANO.Server.Identity
{
    public class SigningKey
    {
        public SigningKey()
        {
            Key = new RsaSecurityKey(RSA.Create(2048)) { KeyId = Guid.NewGuid().ToString("N") };
            Credentials = new SigningCredentials(Key, SecurityAlgorithms.RsaSha256);
        }

        public RsaSecurityKey Key { get; }

        public SigningCredentials Credentials { get; }

        /// <summary>
        /// The public half only, as one JSON Web Key.
        /// </summary>
        public object PublicJwk()
        {
            RSAParameters p = Key.Rsa.ExportParameters(false);
            return new
            {
                kty = "RSA",
                use = "sig",
                alg = SecurityAlgorithms.RsaSha256,
                kid = Key.KeyId,
                n = Base64UrlEncoder.Encode(p.Modulus),
                e = Base64UrlEncoder.Encode(p.Exponent)
            };
        }
    }
}
