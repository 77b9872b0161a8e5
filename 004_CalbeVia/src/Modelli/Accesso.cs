/*
 * Link and Guid pair that GetGuid and LinkAccesso deserialize from responses.
 */
using System;

namespace CalbeVia.Modelli
{
    public class Accesso
    {
        public string Link { get; set; }
        public string Guid { get; set; }
    }
}
