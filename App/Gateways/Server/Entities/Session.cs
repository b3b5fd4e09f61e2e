/*
 * Session holds the cookie container used for server requests, and IsValid only checks that a
 * session exists at all.
 */
using System.Net;

namespace App.Gateways.Server.Entities
{
	public class Session
	{
		public Session(CookieContainer cookie)
		{
			CookieContainer = cookie;
		}

		public CookieContainer CookieContainer { get; }

		public static bool IsValid(Session session)
		{
			return session != null;
		}
	}
}
