/*
 * Signs a user in with LinkedIn over OAuth 2.0 using blocking WebRequest calls. The caller first
 * passes the authorization code to RetrieveAccessToken, which posts it with the client credentials
 * and returns the access_token field. RetrieveUserInfo then sends that token as a Bearer header in
 * two GET requests, profile first and email second, and passes the collected fields to a callback.
 * HTTP and parse failures propagate as exceptions instead of reaching the callback.
 */
using System;
using System.IO;
using System.Net;
using System.Json;

namespace Cynelin.Mobile.Auth
{
	public static class LinkedInOAuth
	{
		/// <summary>
		/// Blocks on one HTTP call that exchanges the sign-in page's authorization code for an access
		/// token. A failed request throws.
		/// </summary>
		public static string RetrieveAccessToken(string code)
		{
			// Each value is URL-escaped so a code such as "a&b" is sent as "a%26b" and stays one
			// form field.
			var form = "grant_type=authorization_code&code=" + Uri.EscapeDataString(code) +
				"&redirect_uri=" + Uri.EscapeDataString(AuthConfig.LinkedInCallbackUrl) +
				"&client_id=" + Uri.EscapeDataString(AuthConfig.LinkedInClientId) +
				"&client_secret=" + Uri.EscapeDataString(AuthConfig.LinkedInClientSecret);

			WebRequest tokenRequest = WebRequest.Create(AuthConfig.LinkedInAccessTokenkUrl);
			tokenRequest.ContentType = "application/x-www-form-urlencoded";
			tokenRequest.Method = "POST";
			// Disposing the writer flushes and closes the request body, which must be complete
			// before GetResponse sends the request.
			using (StreamWriter tokenRequestWriter = new StreamWriter(tokenRequest.GetRequestStream()))
			{
				tokenRequestWriter.Write(form);
			}
			using (HttpWebResponse tokenResponse = tokenRequest.GetResponse() as HttpWebResponse)
			{
				using (StreamReader tokenResponseReader = new StreamReader(tokenResponse.GetResponseStream()))
				{
					// If the body is not a JSON object, the cast yields null and the indexer below
					// throws.
					var jsonResponse = JsonValue.Parse(tokenResponseReader.ReadToEnd()) as JsonObject;
					return jsonResponse["access_token"];
				}
			}
		}

		/// <summary>
		/// The callback gets email, firstName, lastName, gender, id and photoUrl in that order. It
		/// runs on the calling thread after both requests. Gender is always empty.
		/// </summary>
		public static void RetrieveUserInfo(string access_token, Action<string, string, string, string, string, string> callback)
		{
			string email = null, firstName = null, lastName = null, gender = string.Empty, id = null, photoUrl = null;

			WebRequest userInfoRequest = WebRequest.Create("https://api.linkedin.com/v2/me?projection=(id,firstName,lastName,localizedFirstName,localizedLastName,profilePicture(displayImage~:playableStreams))");
			userInfoRequest.ContentType = "application/json";
			userInfoRequest.Method = "GET";
			userInfoRequest.Headers.Add("Authorization", "Bearer " + access_token);
			using (HttpWebResponse userInfoResponse = userInfoRequest.GetResponse() as HttpWebResponse)
			{
				using (StreamReader userInfoResponseReader = new StreamReader(userInfoResponse.GetResponseStream()))
				{
					var jsonResponse = JsonValue.Parse(userInfoResponseReader.ReadToEnd()) as JsonObject;
					firstName = jsonResponse["localizedFirstName"];
					lastName = jsonResponse["localizedLastName"];
					id = jsonResponse["id"];
					if (jsonResponse.ContainsKey("profilePicture"))
					{
						var picture = jsonResponse["profilePicture"];
						if (picture != null)
                        {
							if (picture.ContainsKey("displayImage~"))
                            {
								// The first rendition's first identifier becomes the photo URL. An
								// empty elements or identifiers array throws.
								photoUrl = picture["displayImage~"]["elements"][0]["identifiers"][0]["identifier"];
							}
						}
					}
				}
			}

			WebRequest emailRequest = WebRequest.Create("https://api.linkedin.com/v2/emailAddress?q=members&projection=(elements*(handle~))");
			emailRequest.ContentType = "application/json";
			emailRequest.Method = "GET";
			emailRequest.Headers.Add("Authorization", "Bearer " + access_token);
			using (HttpWebResponse emailResponse = emailRequest.GetResponse() as HttpWebResponse)
			{
				using (StreamReader emailResponseReader = new StreamReader(emailResponse.GetResponseStream()))
				{
					var jsonResponse = JsonValue.Parse(emailResponseReader.ReadToEnd()) as JsonObject;
					var emails = jsonResponse["elements"];
					// With no email elements, email stays null. The ?. also leaves it null when
					// handle~ holds a JSON null.
					if (emails.Count > 0)
					{
						email = emails[0]["handle~"]?["emailAddress"];
					}
				}
			}
			callback?.Invoke(email, firstName, lastName, gender, id, photoUrl);
		}
	}
}
