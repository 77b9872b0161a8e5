/*
 * Authorization reply: Token is attached as a JWT until the local clock passes Expiration.
 */
using System;

namespace CalbeVia.Modelli
{
    public class AuthToken
    {
        public string Token { get; set; }
        public DateTime Expiration { get; set; }
    }
}
