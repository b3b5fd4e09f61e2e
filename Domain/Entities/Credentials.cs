/*
 * Immutable login data: user id, email, name, token, expiry time and a persistence flag.
 */
using System;

namespace Domain.Entities
{
    public struct Credentials
    {
        public readonly  string Token;

        public readonly string Name;
        
        public readonly int Id;
        
        public readonly bool Persistent;

        public readonly string Email;

        public readonly DateTime Expires;
        
        public Credentials(int id, string email, string name, string token, DateTime expires, bool persistent)
        {
            Id = id;
            Email = email;
            Name = name;
            Token = token;
            Persistent = persistent;
            Expires = expires;
        }

        public Credentials(int id, string email, string name, string token, string expires, bool persistent)
        {
            Id = id;
            Email = email;
            Name = name;
            Token = token;
            Persistent = persistent;
            
            // An empty or null expiry string becomes 1 January 3000, so such a login is treated as
            // far from expiring; any other text goes through DateTime.Parse with the current
            // culture and throws on an unparseable value.
            if (string.IsNullOrEmpty(expires))
            {
                Expires = new DateTime(3000, 1, 1);
            }
            else
            {
                Expires = DateTime.Parse(expires);
            }
        }

        public override string ToString()
        {
            return Name + " | " + Token;
        }
    }
}
