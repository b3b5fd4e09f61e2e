/*
 * These nested structs mirror an authorize response: the result carries the token, its expiry time
 * and the authorized user's id, email, name and timezone.
 */
using System;
using Newtonsoft.Json;

namespace App.Gateways.Server
{
	public struct UsersDotAuthorizeResponse
	{
		public UserResult Result { get; set; }
	}

	public struct UserResult
	{
		public string Token { get; set; }
		public UserFields User { get; set; }
		public DateTime Expires { get; set; }
	}

	public struct UserFields
	{
		public int Id { get; set; }
		public string Email { get; set; }
		public string Name { get; set; }
		public string Timezone { get; set; }
	}
}
