/*
 * Adds authentication parameters to an HttpRequest: the signed-in player's id and token, a
 * millisecond timestamp from the session clock, and an ICC hash over the other parameter values.
 * FillRequestWithICC has to run last, because the hash covers only the values present when it is
 * computed.
 */
using VELMENIX.Social.Model;
using VELMENIX.Util;
using System;
using System.Security.Cryptography;
using System.Text;

namespace VELMENIX.Util
{
    sealed class Security
    {
        internal static HttpRequest FillRequestWithSessionData(HttpRequest builder, UserSession session)
        {
            return builder.Parameter("auth_player_id", session.Player.PlayerId).Parameter("token", session.Token);
        }

        internal static HttpRequest FillRequestWithTimestamp(HttpRequest builder, UserSession session)
        {
            return builder.Parameter("timestamp", GenerateRequestTimestamp(session).ToString());
        }

        internal static long GenerateRequestTimestamp(UserSession session)
        {
            DateTime time = session.CreationDate;
            // The time is taken from the session, as its creation date plus Elapsed, not from the
            // device clock.
            time = time.AddSeconds(session.Elapsed.TotalSeconds);
            return GenerateRequestTimestamp(time);
        }

        internal static HttpRequest FillRequestWithICC(HttpRequest builder)
        {
            return builder.Parameter("icc", GenerateRequestICCHash(builder));
        }

        internal static long GenerateRequestTimestamp(DateTime time)
        {
            // Ticks are 100 ns, so dividing by 10000 gives milliseconds past the fixed offset; a
            // time 10,000,000 ticks past it gives 1000.
            return (time.Ticks - 635872032000000000L) / 10000L;
        }

        internal static string GenerateRequestICCHash(HttpRequest builder)
        {
            char[] magicKey = "YOUR_ICC_KEY".ToCharArray();

            string lumpedParameterList = string.Empty;
            foreach (System.Collections.Generic.KeyValuePair<string, string> pair in builder.Parameters)
            {
                if (!pair.Key.Equals("icc"))
                {
                    // Values only, without keys or separators, in dictionary enumeration order;
                    // for player_id "p1" and token "t", the hashed text is "p1t" followed by the
                    // key.
                    lumpedParameterList += pair.Value;
                }
            }

            lumpedParameterList += new string(magicKey);

            return GenerateMD5Hash(lumpedParameterList);
        }

        internal static string GenerateMD5Hash(string key)
        {
            MD5 md5Hash = MD5.Create();
            byte[] data = md5Hash.ComputeHash(Encoding.UTF8.GetBytes(key));
            StringBuilder sBuilder = new StringBuilder();

            for (int i = 0; i < data.Length; i++)
            {
                // Each of the 16 MD5 bytes becomes two lowercase hex digits, giving 32 characters.
                sBuilder.Append(data[i].ToString("x2"));
            }

            return sBuilder.ToString();
        }
    }
}
