/*
 * Reads the server settings from one JSON object. The keys is_open, close_tip, guildheadurl and
 * guildheadarr are read unconditionally, while the rest are read only when a marker key is
 * present. When absent, the background and flag URLs become empty strings, guild creation by code
 * stays false, and the other strings stay null. Two helpers pick a random user name and head image
 * URL from the lists built here.
 */
using UnityEngine;
using LitJson;
using System.Collections.Generic;
using System;

public class ServerConfig
{
	public ServerConfig (JsonData data)
	{
		// Only 1 opens the server; any other number closes it.
		if ((int)data ["is_open"] == 1) {
			IsServerOpen = true;
		} else {
			IsServerOpen = false;
		}
		
		if (data.Keys.Contains ("loginSceneBgUrl")) {
			LoginSceneBgUrl = (string)data ["loginSceneBgUrl"];
		} else {
			LoginSceneBgUrl = string.Empty;
		}
		if (data.Keys.Contains ("guildleftpic")) {
			GuildLeftFlagUrl = (string)data ["guildleftpic"];
		} else {
			GuildLeftFlagUrl = string.Empty;
		}
		ServerCloseTip = (string)data ["close_tip"];
		GuildHeadUrl = (string)data ["guildheadurl"];
		int start = (int)data ["guildheadarr"] [0];
		int end = (int)data ["guildheadarr"] [1];
		// The range is half-open, e.g. [3, 7] yields IDs 3, 4, 5 and 6; an end not above the start
		// yields none.
		for (int i = start; i < end; i++) {
			GuildHeadIds.Add (i);
		}

		// The head URL, its ID range and the name list are read together, under this one key.
		if (data.Keys.Contains ("userheadurl")) {
			UserHeadUrl = (string)data ["userheadurl"];
			start = (int)data ["userheadarr"] [0];
			end = (int)data ["userheadarr"] [1];
			for (int i = start; i < end; i++) {
				UserHeadIds.Add (i);
			}
			for (int i = 0; i < data["username"].Count; i++) {
				UserNames.Add ((string)data ["username"] [i]);
			}
		}


		// Absent or 0 disables guild creation by code; any other value enables it.
		if (!data.Keys.Contains ("is_code") || ((int)data ["is_code"] == 0)) {
			IsAbleCreateGuildByCode = false; 
		} else {
			IsAbleCreateGuildByCode = true; 
		}

		// The presence of "key" alone also gates the two icon URLs read with it.
		if (data.Keys.Contains ("key")) {
			JoinQQGroupTopIconUrl = (string)data ["qqtop"];
			JoinQQGroupBottomIconUrl = (string)data ["qqbg"];
			JoinQQGroupKey = (string)data ["key"];
		}
		if (data.Keys.Contains ("shopIconUrl")) {
			ShopIconUrl = (string)data ["shopIconUrl"];
			ShopJumpUrl = (string)data ["shopJumpUrl"];
		}
		if(data.Keys.Contains("honor")){
			for(int i=0;i<data["honor"]["user"].Count;i++){
				HonorPlayerIds.Add((int)data["honor"]["user"][i]);
			}
			for(int i=0;i<data["honor"]["img"].Count;i++){
				HonorImageFileName.Add((string)data["honor"]["img"][i]);
			}
			HonorImageUrl = (string)data["honor"]["url"];
		}
	}

	/// <summary>
	/// Field initializers run before the constructor body, so these lists already exist when it
	/// fills them.
	/// </summary>
	public List<int> GuildHeadIds = new List<int> ();
	public List<int> UserHeadIds = new List<int> ();
	public List<string> UserNames = new List<string>();
	//服务器开关
	public bool IsServerOpen{ get; set;}

	public string ServerCloseTip{ get; set;}

	public string LoginSceneBgUrl{ get; set;}

	public string GuildLeftFlagUrl{ get; set;}

	public string GuildHeadUrl{ get; set;}

	public string UserHeadUrl{ get; set; }
	public string GetRandomUserName(){
		System.Random rd = new System.Random ();
		// UserNames must not be empty: Next(0) returns 0 and indexing an empty list throws.
		int index = rd.Next (UserNames.Count);
		return UserNames [index];
	}
	public string GetRandomUserHeadUrl(){
		string head = string.Empty;
		System.Random rd = new System.Random ();
		int index = rd.Next (UserHeadIds.Count);
		// For example, UserHeadUrl "h" with ID 4 gives "h/4.jpg".
		head = UserHeadUrl + "/" + UserHeadIds [index] + ".jpg"; 
		return head;
	}
	//公会
	public bool IsAbleCreateGuildByCode{ get; set;}
	//加入QQ 群
	public string JoinQQGroupTopIconUrl{ get; set;}

	public string JoinQQGroupBottomIconUrl{ get; set;}

	public string JoinQQGroupKey{ get; set;}
	public string ShopIconUrl{ get; set;}
	public string ShopJumpUrl{ get; set;}
	public string HonorImageUrl{ get; set; }
	public List<int> HonorPlayerIds = new List<int>();
	public List<string> HonorImageFileName = new List<string>();
}
