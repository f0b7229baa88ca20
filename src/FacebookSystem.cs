/*
 * Wraps the FB SDK for login, the player's own profile and friends' pictures, and every result
 * arrives through a callback handed to the SDK. Login fills only the profile id, GetPlayerProfile
 * replaces the whole profile with the deserialized /me answer, and FBUserPicture caches one
 * texture per id that GetUsetPictureByID reads back. The profile and picture requests do nothing
 * unless already logged in.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// The player's social-network login, profile and friends' pictures, over the FB SDK.
/// </summary>
public class FacebookSystem
{
	private FB_RoleProfile m_Profile = new FB_RoleProfile();
	private Dictionary<string, FacebookRole> m_Roles = new Dictionary<string, FacebookRole>();

	public bool IsLoggedIn()
	{
		return FB.IsLoggedIn;
	}

	public void FBLoginFacebook( Action<string, string> onSuccess, Action onFail )
	{
		FB.Login("public_profile,user_friends", delegate(FBResult result)
		{
			if (!string.IsNullOrEmpty(result.Error) || !FB.IsLoggedIn)
			{
				Debug.Log("Facebook login failed: " + result.Error);
				if (onFail != null)
				{
					onFail();
				}
				return;
			}
			m_Profile.id = FB.UserId;
			// Login sets only the id, so the name passed on is whatever an earlier
			// GetPlayerProfile answer left, or the default profile's name.
			onSuccess(m_Profile.id, m_Profile.name);
		});
	}

	public void GetPlayerProfile()
	{
		if (!FB.IsLoggedIn)
		{
			return;
		}
		FB.API("/me?fields=id,name", HttpMethod.GET, delegate(FBResult result)
		{
			if (string.IsNullOrEmpty(result.Error))
			{
				m_Profile = JsonConvert.DeserializeObject<FB_RoleProfile>(result.Text);
			}
		});
	}

	// The SDK answers through the callbacks given to it, so there is nothing to poll.
	public void Update()
	{
	}

	public void FBUserPicture( string facebookID )
	{
		if (!FB.IsLoggedIn)
		{
			return;
		}
		FB.API("/" + facebookID + "/picture?type=square", HttpMethod.GET, delegate(FBResult result)
		{
			if (string.IsNullOrEmpty(result.Error))
			{
				FacebookRole role = new FacebookRole();
				role.Reset();
				role.Id = facebookID;
				role.Picture = result.Texture;
				// The indexer replaces an earlier picture for the same id instead of throwing on a
				// duplicate key.
				m_Roles[facebookID] = role;
			}
		});
	}

	public Texture GetUsetPictureByID( string facebookID )
	{
		FacebookRole role;
		// Returns null until FBUserPicture's answer for that id has come back without an error.
		return m_Roles.TryGetValue(facebookID, out role) ? role.Picture : null;
	}
}
