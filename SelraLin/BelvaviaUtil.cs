/*
 * Builds a signed request string: a small JSON document is encoded as URL-safe base64 and signed
 * with HMAC-SHA256, and the result is the signature, a dot, then the payload.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace SelraLin {
    public static class BelvaviaUtil {

        public static string GenerateSignedRequest(string userid,
                                                   string userdata,
                                                   string vendor,
                                                   string secret) {
            // Doubled braces are literal braces for String.Format; userdata is inserted unquoted,
            // so it must already be JSON, and the template's line breaks and indentation become
            // part of the signed text.
            string payload =
            @"{{
                ""user_id"": ""{0}"",
                ""user"": {1},
                ""algorithm"": ""HMAC-SHA256"",
                ""vendor"": ""{2}""
            }}";

            string sigpayload = String.Format(payload, userid, userdata, vendor);

            string encodedPayload = Base64UrlEncode(Convert.ToBase64String(Encoding.UTF8.GetBytes(sigpayload)));
            HMACSHA256 hmac = new HMACSHA256(Encoding.UTF8.GetBytes(secret));
            // The MAC covers the bytes of the encoded payload text, not the raw JSON.
            string hashValue = Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(encodedPayload)));
            string signature = Base64UrlEncode(hashValue);

            return signature + "." + encodedPayload;
        }

        private static string Base64UrlEncode(string encodedValue) {
            if (String.IsNullOrEmpty(encodedValue)) {
                throw new System.Exception("Cannot encode empty string");
            }
            // Only + and / are swapped for - and _, so any = padding stays.
            encodedValue = encodedValue.Replace('+', '-');
            encodedValue = encodedValue.Replace('/', '_');
            encodedValue = encodedValue.Trim();
            return encodedValue;
        }
    }
}
