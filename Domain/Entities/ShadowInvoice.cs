/*
 * A plain data holder pairing an email with a dictionary of choices; both stay null until
 * assigned.
 */
using System.Collections.Generic;

namespace Domain.Entities
{
    public class ShadowInvoice
    {
        public string             email;
        public Dictionary<string, string> choices;

        public ShadowInvoice()
        {
        }
    }
}
