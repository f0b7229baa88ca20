/*
 * Holds a role's ID, name, picture texture and two flags; Reset empties both strings, drops the
 * texture reference and clears both flags.
 */
using UnityEngine;

public class FacebookRole
{
	public string Id;

	public string Name;

	public Texture Picture;

	public bool AppInstalled;

	public bool bDebugData;

	public void Reset()
	{
		this.Id = string.Empty;
		this.Name = string.Empty;
		this.Picture = null;
		this.AppInstalled = false;
		this.bDebugData = false;
	}
}
