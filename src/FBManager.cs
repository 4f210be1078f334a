/*
 * Facebook enums for permission status, request actions, profile image sizes, gender, request
 * state and HTTP methods.
 */
using UnityEngine;
using UnityEngine.UI;

public enum FB_PermissionStatus {
	Granted,
	Declined,
}

/// <summary>
/// Game request action type
/// </summary>
public enum FB_RequestActionType {
	Send,
	AskFor,
	Turn,
	Undefined
}


public enum FB_ProfileImageSize {
	large, 
	normal, 
	small, 
	square
}

/// <summary>
/// Gender values start at 1.
/// </summary>
public enum FB_Gender {
	Male = 1, 
	Female = 2
}

public enum FB_AppRequestState { Pending, Deleted }

public enum FB_HttpMethod { GET, POST, DELETE }
