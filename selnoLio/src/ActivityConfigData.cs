/*
 * Builds one activity entry from a LitJson object and decides whether it applies to the current
 * HTTP server type. The constructor fills the read-only properties, with defaults for the optional
 * servers and buttonText keys. IsInThisServer then checks ServerTypes against GameManager's
 * HttpServerType.
 */
using UnityEngine;
using System.Collections.Generic;

using LitJson;

public class ActivityConfigData
{
	public enum ActivityJumpType
	{
		JumpBrowser	= 1,
		JustShow	= 2,
		Match		= 3,
		RankMatch   = 4,
	}

	public	List<int>	ServerTypes	= new List<int>();

	public ActivityConfigData(JsonData data)
	{		
		// Without a servers key the list stays empty, and IsInThisServer treats an empty list as
		// valid on every server.
		if (data.Keys.Contains("servers"))
		{
			for (int i = 0; i < data["servers"].Count; i++) 
			{
				ServerTypes.Add((int)data["servers"][i]);
			}
		}
		else
		{
			ServerTypes.Clear();
		}

		// These keys are read without a Contains check, so each one must be present in data.
		ActivityId		= (int)data["id"];
		ActivityName	= (string)data["name"];
		TagIconUrl		= (string)data["topIcon"];
		BgPicUrl		= (string)data["bg"];
		InfoImageUrl	= (string)data["img"];

		if (data.Keys.Contains("buttonText"))
			EnterButtonText	= (string)data["buttonText"];
		else
			EnterButtonText	= "去参加";

		// The number is cast straight to ActivityJumpType, so a value outside 1 to 4 is kept as an
		// unnamed enum value.
		JumpType		= (ActivityJumpType)(int)data["type"];
		Location		= (int)data["position"];
		JumpUrl			= (string)data["jump"];
	}
		
	public bool IsInThisServer()
	{		
		if (ServerTypes.Count == 0)
		{
			return true;
		}
		
		for (int i = 0; i < ServerTypes.Count; i++) 
		{
			Debug.Log ("[IsInThisServer]: HttpType is " + GameManager.Instance.Http.HttpServerType + "ServerTypes[" + i + "] is" + ServerTypes[i]);
			
			// An entry of 0 matches any server; any other entry is compared by its string form,
			// e.g. 3 matches HttpServerType "3".
			if ((ServerTypes[i].ToString() == GameManager.Instance.Http.HttpServerType) ||
				(ServerTypes[i] == 0))
			{
				return true;
			}
		}
		
		return false;
	}

	public	int					ActivityId		{ get; private set; }
	public	string				ActivityName	{ get; private set; }
	public	string				BgPicUrl		{ get; private set; }
	public	string				InfoImageUrl	{ get; private set; }
	public	string				TagIconUrl		{ get; private set; }
	public	string				EnterButtonText	{ get; private set; }
	public	string				JumpUrl			{ get; private set; }
	public	ActivityJumpType	JumpType		{ get; private set; }
	public	int					Location		{ get; private set; }

}
