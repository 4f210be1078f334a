/*
 * Facebook sign-in hooks. Callbacks are subscribed before Init so OnInit can report an existing
 * session. login requests the email permission when logged out and otherwise opens a web page;
 * OnAuth logs when authentication ends without a session.
 */
using UnityEngine;

public class fb : MonoBehaviour
{

 	void  Awake ()
    {
    	SPFacebook.OnInitCompleteAction += OnInit;
    	SPFacebook.OnAuthCompleteAction +=  OnAuth;
    	
    	SPFacebook.Instance.Init();
    }
    
    
    void OnInit(){
        if(SPFacebook.instance.IsLoggedIn) {
            print("FasebookLogin");
        }
    }
  
	void login () {
        if (SPFacebook.instance.IsLoggedIn == false) {
			string[] myPerms = new string[] {"email"};
			SPFacebook.instance.Login(myPerms);
			Debug.Log("Failed to log in");  
        } else {
        	Application.OpenURL("https://game-page.example/games/crashtest/?fbs=106");
        }
    }
    
    private void OnAuth(FB_LoginResult result) {
       if (!SPFacebook.instance.IsLoggedIn) {
			Debug.Log("Failed to log in");  
        }
    }
    
    
}
