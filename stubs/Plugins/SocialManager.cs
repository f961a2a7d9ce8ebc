// Stand-in of the outside VK social bridge: the host sets up the player and the friends; what the
// game would ask VK for is logged instead.
using System;
using System.Collections.Generic;
using UnityEngine;

public class SocialData
{
	public string ViewerId, FormatName, Photo;
}

public class SocialManager
{
	public static SocialManager Instance = new SocialManager();
	public bool IsLoaded;
	public string UserId;
	public Dictionary<string, SocialData> SocialData = new Dictionary<string, SocialData>();
	public List<SocialData> Friends = new List<SocialData>();

	public static void InviteFriends() { Debug.Log("vk invite friends"); }
	public static void PostToWall(string message) { Debug.Log("vk wall post: " + message); }
	public static void PostToWallUid(string uid, string attachment, string message) { Debug.Log("vk wall post to " + uid + ": " + attachment + " " + message); }

	// Hands the friends to the game as the bridge does with VK's answer.
	public static void GetFriendsInfo()
	{
		Debug.Log("vk get friends");
		Global.frends_num = Math.Min(Instance.Friends.Count, Global.frends_id.Length - 15);
		for (int i = 0; i < Global.frends_num; i++)
		{
			Global.frends_id[i] = Instance.Friends[i].ViewerId;
			Global.frends_name[i] = Instance.Friends[i].FormatName;
			Global.frends_foto[i] = Instance.Friends[i].Photo;
		}
	}
}
