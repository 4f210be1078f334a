/// <summary>
/// Soomla social providers numbered from 1, plus Instagram post results.
/// </summary>
public enum AN_SoomlaSocialProvider{
	FACEBOOK = 1,
	TWITTER = 2,
	GOOGLE = 3,
	INSTAGRAM = 4

}

public enum InstagramPostResult
{
	RESULT_OK = 0,
	NO_APPLICATION_INSTALLED = 1,
	USER_CANCELLED = 2,
	SYSTEM_VERSION_ERROR = 3,
	INTERNAL_EXCEPTION = 4
}
