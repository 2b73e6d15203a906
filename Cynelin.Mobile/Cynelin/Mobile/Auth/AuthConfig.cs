/*
 * Compile-time constants for LinkedIn, Facebook and Google sign-in: app identifiers, client
 * secrets and LinkedIn endpoints. LinkedInOAuth reads the LinkedIn client credentials, callback
 * URL and token URL from here.
 */
namespace Cynelin.Mobile.Auth
{
	public static class AuthConfig
	{
		public const string LinkedInClientId = "YOUR_LINKEDIN_CLIENT_ID";
		public const string LinkedInClientSecret = "YOUR_LINKEDIN_CLIENT_SECRET";
		public const string LinkedInAuthrizeUrl = "https://www.linkedin.com/uas/oauth2/authorization";
		/// <summary>
		/// Sent as redirect_uri in the token exchange, where OAuth 2.0 requires it to match the
		/// redirect URI used when the authorization code was issued.
		/// </summary>
		public const string LinkedInCallbackUrl = "http://app.example/auth/callback";
		public const string LinkedInAccessTokenkUrl = "https://www.linkedin.com/oauth/v2/accessToken";
		/// <summary>
		/// The projection asks for localized names and the expanded displayImage~ picture data that
		/// RetrieveUserInfo reads.
		/// </summary>
		public const string LinkedInUserInfoUrl = "https://api.linkedin.com/v2/me?projection=(id,firstName,lastName,localizedFirstName,localizedLastName,profilePicture(displayImage~:playableStreams))";
		public const string LinkedInEmailUrl = "https://api.linkedin.com/v2/emailAddress?q=members&projection=(elements*(handle~))";

		public const string fbAppId = "YOUR_FACEBOOK_APP_ID";
        public const string fbAppName = "Cynelin";
		public const string fbAppClientSecret = "YOUR_FACEBOOK_APP_SECRET";

		public const string GoogleClientId = "YOUR_GOOGLE_CLIENT_ID.apps.googleusercontent.com";
    }
}
