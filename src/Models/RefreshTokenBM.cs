/*
 * Refresh-token body whose single value Refit sends under the field name RefreshToken.
 */
using Refit;

namespace ZalvoNia.Models
{
    public class RefreshTokenBM
    {
        public RefreshTokenBM(string refreshToken)
        {
            RefreshToken = refreshToken;
        }

        [AliasAs("RefreshToken")]
        public string RefreshToken { get; set; }
    }
}
