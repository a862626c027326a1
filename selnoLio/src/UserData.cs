/*
 * Holds a user's profile, currencies, item counts and location, and keeps them in step with server
 * packets and a local JSON file. SyncMoney and SyncAttr copy packet values into fields and
 * broadcast Messenger events only while MainScene is the active scene. SaveUserData writes a fixed
 * set of fields to LocalUserData under persistentDataPath. ReadUserData loads them back,
 * defaulting three keys the file may lack.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using LitJson;

public class UserData
{
	public string UserName = string.Empty;
	public string PassWord = string.Empty;
	public string NickName = string.Empty;
	public string RealName = string.Empty;
	public string HeadURL = string.Empty;
	public int ID;
	public int Role;
	public int Level;
	public double Exp;
	public int Vigor;
	public int Hornor;
	public double Gold;
	public double Diamond;
	public int GuildID;
	/// <summary>
	/// Five item counts. SyncAttr fills slots 0 to 4 from the bomb, hint, HP jar, item 1 and item 2
	/// attributes. SaveUserData does not write them, so they are not restored from the file.
	/// </summary>
	public int[] Items = new int[5];
	public List<CharacterData> Characters = new List<CharacterData>();
	public Grade UserGrade;
	public Term UserTerm;

	public string ProvinceName = string.Empty;
	public int ProvinceId;
	public string CityName = string.Empty;
	public int CityId;
	public string DistrictName = string.Empty;
	public int DistrictId;
	public string SchoolId = string.Empty;
	public string SchoolName = string.Empty;
	public string PhoneNumber = string.Empty;

	public bool IsLoginViaQQ;
	public bool Mute;

	/// <summary>
	/// Index 0 is empty, followed by nine grade labels.
	/// </summary>
	public static readonly string[] GradeStr = new string[]
	{
		string.Empty,
		"一年级",
		"二年级",
		"三年级",
		"四年级",
		"五年级",
		"六年级",
		"七年级",
		"八年级",
		"九年级"
	};
	/// <summary>
	/// Index 0 is empty, followed by three term labels.
	/// </summary>
	public static readonly string[] TermStr = new string[]
	{
		string.Empty,
		"上",
		"下",
		"全年级",
	};

	public double LastUpdateVigorTime;
	public bool HasEntriedByCode;

	/// <summary>
	/// A new instance starts at level 1 with 10 vigor, three of each item, and unselected grade and
	/// term. The constructor does not read the saved file.
	/// </summary>
	public UserData(){
		Debug.Log ("UserData init");
		ID = 0;
		UserName = string.Empty;
		PassWord = string.Empty;
		NickName = string.Empty;
		HeadURL = string.Empty;
		Role = 0;
		Level = 1;
		Exp =  0;
		Vigor = 10;
		Hornor = 0;
		Gold = 0;
		Diamond =  0;
		GuildID =  0;
		UserGrade =  Grade.UnselectGrade;
		UserTerm =  Term.UnselectTerm;
		Items [0] = 3;
		Items [1] = 3;
		Items [2] = 3;
		Items [3] = 3;
		Items [4] = 3;
		ProvinceName =  string.Empty;
		ProvinceId =  0;
		CityName =  string.Empty;
		CityId =  0;
		HasEntriedByCode = false;

	}

	// Use this for initialization
	void Start ()
	{
		ReadUserData ();
	}
	/// <summary>
	/// Resets only the ID, user name, nickname and head URL. Password, currencies, items and
	/// location keep their values, and nothing is saved.
	/// </summary>
	public void Clear(){
		ID = 0;
		UserName = string.Empty;
		NickName =  string.Empty;
		HeadURL =  string.Empty;
	}
	
	/// <summary>
	/// Loops over every money type the packet defines, but only a set Diamond value is applied and
	/// any other set type is ignored. The broadcast carries the new diamond amount.
	/// </summary>
	public void SyncMoney(ref Packet.PacketSyncMoney packet)
	{
		for(int i = 0 ; i < (int)Packet.PacketSyncMoney.MoneyType.MoneyType_Count ; i ++ )
		{
			if(packet.isSetAttr(i))
			{
				if(i == (int) Packet.PacketSyncMoney.MoneyType.MoneyType_Diamond){
					Diamond = packet.GetAttr(i);
					Debug.Log("SyncMoney Diamond = " + Diamond);
					if(SceneManager.GetActiveScene().name == "MainScene"){
						Debug.Log("SyncMoney");
						Messenger.Broadcast<double>("SyncMoney",Diamond);
					}
					
				}
			}
		}
		
		
	}
	
	/// <summary>
	/// Checks attribute indices 0 to 22 and copies each set one into its field. The role and ID
	/// branches match their indices without changing anything.
	/// </summary>
	public void SyncAttr(ref Packet.PacketSyncPlayer packet)
	{
		for(int i = 0 ; i < 23 ; i ++ )
		{
			if(packet.IsSetAttr(i))
			{
				if ( (int)Packet.PacketSyncPlayer.Attrs.ATTR_LEVEL == i)
				{
					Level = packet.GetAttr(i);
					Debug.Log("Level = " + Level);
				}
				else if ((int)Packet.PacketSyncPlayer.Attrs.ATTR_EXP == i)
				{
					Exp = packet.GetAttr(i);
					Debug.Log("Exp = " + Exp);
				}
				else if ((int)Packet.PacketSyncPlayer.Attrs.ATTR_VIGOR == i)
				{
					Vigor = packet.GetAttr(i);
					Debug.Log("Vigor = " + Vigor);
				}
				else if ((int)Packet.PacketSyncPlayer.Attrs.ATTR_HORNOR == i)
				{
					Hornor = packet.GetAttr(i);
				}
				else if ((int)Packet.PacketSyncPlayer.Attrs.ATTR_GOLD == i)
				{
					Gold = packet.GetAttr(i);
					Debug.Log("Gold = " + Gold);
				}
				else if ((int)Packet.PacketSyncPlayer.Attrs.ATTR_BOMB == i)
				{
					Items[0] = packet.GetAttr(i);
					Debug.Log("Bomb = " + Items[0]);
				}
				else if ((int)Packet.PacketSyncPlayer.Attrs.ATTR_HINT == i)
				{
					Items[1] = packet.GetAttr(i);
					Debug.Log("Hint = " + Items[1]);
				}
				else if ((int)Packet.PacketSyncPlayer.Attrs.ATTR_HPJAR == i)
				{
					Items[2] = packet.GetAttr(i);
					Debug.Log("HPJar = " + Items[2]);
				}
				else if ((int)Packet.PacketSyncPlayer.Attrs.ATTR_ITEM1 == i)
				{
					Items[3] = packet.GetAttr(i);
				}
				else if ((int)Packet.PacketSyncPlayer.Attrs.ATTR_ITEM2 == i)
				{
					Items[4] = packet.GetAttr(i);
				}
				else if ((int)Packet.PacketSyncPlayer.Attrs.ATTR_UNDERGUILDID == i)
				{
					GuildID = packet.GetAttr(i);
					Debug.Log("SyncAttr GuildId = " + GuildID);
				}
				else if((int)Packet.PacketSyncPlayer.Attrs.ATTR_ROLE == i)
				{
				}
				else if((int)Packet.PacketSyncPlayer.Attrs.ATTR_ID == i)
				{
				}
			}
			
		}
			// Fires once after the loop, even when no attribute was set, but only in MainScene.
			if(SceneManager.GetActiveScene().name == "MainScene"){
				Messenger.Broadcast("UpdateUserAttr");
			}
	}
	
	/// <summary>
	/// Reads the location from the "data" object. Fields are assigned one by one, so if a cast
	/// fails partway, the earlier fields are already changed and SaveUserData never runs.
	/// </summary>
	public void RefreshLocationName(JsonData jd){
		JsonData data = jd ["data"];
		ProvinceId = (int)data ["provinceId"];
		ProvinceName = (string)data ["provinceName"];
		CityId = (int)data ["cityId"];
		CityName = (string)data ["cityName"];
		DistrictId = (int)data ["districtId"];
		DistrictName = (string)data ["districtName"];
		SaveUserData ();
	}
	/// <summary>
	/// Sends only the city id, not the province or district.
	/// </summary>
	public void UpdateLocationToServer(){
		GameManager.Instance.Socket.UpdateLocationToServer (CityId);
	}
	/// <summary>
	/// Writes the fields below as one JSON object. Items, Characters, ID, RealName and PhoneNumber
	/// are left out, so ReadUserData cannot restore them.
	/// </summary>
	public void SaveUserData()
	{
		JsonData jd = new JsonData ();
		jd ["UserName"] = UserName;
		jd["PassWord"] = PassWord;
		jd["NickName"] = NickName;
		jd["HeadURL"] = HeadURL;
		jd["Role"] = Role;
		jd["Level"] = Level;
		jd["Exp"] = Exp;
		jd["Vigor"] = Vigor;
		jd["Hornor"] = Hornor;
		jd["Gold"] = Gold;
		jd["Diamond"] = Diamond;
		jd["GuildID"] = GuildID;
		// Enums are stored as their integer values and cast back to Grade and Term when read.
		jd["UserGrade"] = (int)UserGrade;
		jd["UserTerm"] = (int)UserTerm;
		jd["ProvinceId"] = ProvinceId;
		jd["ProvinceName"] = ProvinceName;
		jd["CityId"] = CityId;
		jd["CityName"] = CityName;
		jd["DistrictId"] = DistrictId;
		jd["DistrictName"] = DistrictName;
		jd["SchoolId"] = SchoolId;
		jd["SchoolName"] = SchoolName;
		jd["IsLoginViaQQ"] = IsLoginViaQQ;
		jd["Mute"]= Mute;
		jd ["LastUpdateVigorTime"] = LastUpdateVigorTime;
		jd ["HasEntriedByCode"] = HasEntriedByCode;
		string str = jd.ToJson ();
		string path = UnityEngine.Application.persistentDataPath + "/LocalUserData";
		GameManager.Instance.Data.WriteFile (path, str);
	}

	public void ReadUserData()
	{
		string path = UnityEngine.Application.persistentDataPath + "/LocalUserData";
		string str = DataManager.ReadFile (path);
		Debug.Log ("Read UserData");
		// An empty result from ReadFile means no saved data, and every field keeps its current
		// value.
		if (str != string.Empty) {
			JsonData jd = JsonMapper.ToObject (str);
			UserName = (string)jd ["UserName"];
			PassWord = (string)jd ["PassWord"];
			NickName = (string)jd ["NickName"];
			// Treats a stored null HeadURL as an empty string.
			if(jd["HeadURL"] != null){
				HeadURL = (string)jd ["HeadURL"];
			}else{
				HeadURL = string.Empty;
			}
			Role = (int)jd ["Role"];
			Level = (int)jd ["Level"];
			Exp = (double)jd ["Exp"];
			Vigor = (int)jd ["Vigor"];
			Hornor = (int)jd ["Hornor"];
			Gold = (double)jd ["Gold"];
			Diamond = (double)jd ["Diamond"];
			GuildID = (int)jd ["GuildID"];
			UserGrade = (Grade)((int)jd ["UserGrade"]);
			UserTerm = (Term)((int)jd ["UserTerm"]);
			ProvinceId = (int)jd ["ProvinceId"];
			ProvinceName = (string)jd ["ProvinceName"];
			CityId = (int)jd ["CityId"];
			CityName = (string)jd ["CityName"];
			DistrictId = (int)jd ["DistrictId"];
			DistrictName = (string)jd ["DistrictName"];
			SchoolId = (string)jd ["SchoolId"];
			SchoolName = (string)jd ["SchoolName"];
			IsLoginViaQQ = (bool)jd ["IsLoginViaQQ"];

			// These three keys are checked with Keys.Contains, so a file without them still loads.
			// HasEntriedByCode and Mute default to false and LastUpdateVigorTime to 0.
			if(jd.Keys.Contains("HasEntriedByCode")){
				HasEntriedByCode = (bool)jd ["HasEntriedByCode"];
			}else{
				HasEntriedByCode = false;
			}

			if(jd.Keys.Contains("Mute")){
				Mute = (bool)jd ["Mute"];
			}else{
				Mute = false;
			}

			if(jd.Keys.Contains("LastUpdateVigorTime")){
			LastUpdateVigorTime = (double)jd ["LastUpdateVigorTime"];
				Debug.Log("LastUpdateVigorTime =" + LastUpdateVigorTime);
			}else{
				LastUpdateVigorTime = 0;
			}
		}
	}
}
