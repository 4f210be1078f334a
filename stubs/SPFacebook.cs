// Stand-in for the Facebook plug-in (SPFacebook, FB_LoginResult), a sign-in service that can't
// be had here: what fb calls. Init reports completion; Login logs the player in at once and
// reports the result.
using System;

public class FB_LoginResult { }

public class SPFacebook
{
	public static event Action OnInitCompleteAction;
	public static event Action<FB_LoginResult> OnAuthCompleteAction;
	public static SPFacebook instance = new SPFacebook();
	public static SPFacebook Instance => instance;

	public bool IsLoggedIn { get; private set; }

	public void Init() => OnInitCompleteAction?.Invoke();

	public void Login(params string[] permissions)
	{
		UnityEngine.Debug.Log("Facebook login asks for: " + string.Join(", ", permissions));
		IsLoggedIn = true;
		OnAuthCompleteAction?.Invoke(new FB_LoginResult());
	}

	internal static void Reset()
	{
		instance = new SPFacebook();
		OnInitCompleteAction = null;
		OnAuthCompleteAction = null;
	}
}
