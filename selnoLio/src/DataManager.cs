/*
 * Loads game tables for equipment, skills and characters from JSON text assets into dictionaries
 * keyed by id, and reads and writes replay data as files that may be encrypted. The constructor
 * fills all three tables from Resources and creates empty UserData and Opponent objects. WriteFile
 * and the static ReadFile both check the static IsEncrypt flag, so a file must be read with the
 * same flag value it was written with. EncryptData and DecryptData wrap the algorithm from
 * GlobalDataHelper with UTF-8 and Base64.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using LitJson;
using System;
using System.Security.Cryptography;
using System.Text;

public class DataManager
{  
	public const int NORMAL = 1;
	public const int MANAGER = 0xBE;
	public const int CEO = 0xFE;
	
	/// <summary>
	/// Shared by every instance and by the static ReadFile; the constructor resets it to false, so
	/// creating a DataManager turns encryption off for all file access.
	/// </summary>
	public static bool IsEncrypt = false;
	
	//{ Data section
	public Dictionary<string, CharacterData> Characters;
	public Dictionary<string, SkillData> Skills;
	public Dictionary<int, EquipmentData> Equipments;
	public UserData UserData;
	public UserData Opponent; //対戦相手
	//} End Data section
	
	
	private string editorDataPath = Application.dataPath + "/PlayerData.dat";
	private string editorReplayPath = Application.dataPath + "/Replay.dat";
	
	private string deviceDataPath = Application.persistentDataPath + "/PlayerData.dat";
	private string deviceReplayPath = Application.persistentDataPath + "/Replay.dat";
	

	public DataManager () {     

		IsEncrypt = false;
		
		loadEquipmentData ();
		loadSkillData ();
		loadCharacterData ();
		
		this.UserData = new UserData ();
		Opponent = new UserData();
	}
	
	//{ loading data

	
	private void loadCharacterData () {   
		Characters = new Dictionary<string, CharacterData> ();
		
		// Each table is a JSON object under one root key whose property names are the ids;
		// Resources.Load returns null for a missing asset, so reading .text would then throw.
		string text = Resources.Load<TextAsset> ("Data/DataTable_Character").text;
		JsonData jdata = JsonMapper.ToObject (text);
		JsonData data = jdata ["DatatableCharacter"];
		
		foreach (string id in data.Keys) {
			CharacterData charData = new CharacterData ();
			charData.Id = id;
			charData.Name = (string)data [id] ["name"];
			charData.Icon = (string)data [id] ["icon"];
			charData.Type = (CharacterData.TYPE)(int)data [id] ["type"];
			charData.AtkType = (CharacterData.AttackType)(int)data [id] ["atkType"];
			
			// Numeric stats are read whether the JSON holds an integer or a decimal; a value of
			// any other JSON type leaves the field unset.
			if (data [id] ["str"].IsInt) {
				charData.STR = (int)data [id] ["str"];
			} else if (data [id] ["str"].IsDouble) {
				charData.STR = (double)data [id] ["str"];
			}
			
			if (data [id] ["agi"].IsInt) {
				charData.AGI = (int)data [id] ["agi"];
			} else if (data [id] ["agi"].IsDouble) {
				charData.AGI = (double)data [id] ["agi"];
			}
			
			if (data [id] ["sta"].IsInt) {
				charData.STA = (int)data [id] ["sta"];
			} else if (data [id] ["sta"].IsDouble) {
				charData.STA = (double)data [id] ["sta"];
			}
			
			if (data [id] ["hp"].IsInt) {
				charData.HP = (int)data [id] ["hp"];
			} else if (data [id] ["hp"].IsDouble) {
				charData.HP = (double)data [id] ["hp"];
			}
			
			
			if (data [id] ["atk"].IsInt) {
				charData.ATK = (int)data [id] ["atk"];
			} else if (data [id] ["atk"].IsDouble) {
				charData.ATK = (double)data [id] ["atk"];
			}
			
			// Unlike the stats, level is cast straight to int with no decimal fallback, as are the
			// equipment slot ids and the round, gold and diamond values below.
			charData.Level = (int)data [id] ["level"];
			
			if (data [id] ["exp"].IsInt) {
				charData.Exp = (int)data [id] ["exp"];
			} else if (data [id] ["exp"].IsDouble) {
				charData.Exp = (double)data [id] ["exp"];
			}
			
			charData.Skill1 = (string)data [id] ["skill1"];
			
			charData.Skill2 = (string)data [id] ["skill2"];
			
			charData.Weapon = (int)data [id] ["weapon"];
			
			charData.Armour = (int)data [id] ["armour"];
			
			charData.Accessory = (int)data [id] ["accessory"];
			charData.Round = (int)data [id] ["round"];
			charData.Gold = (int)data [id] ["gold"];
			charData.Diamond = (int)data [id] ["diamond"];
			
			Characters.Add (id, charData);
		}   
		
	}
	
	private void loadSkillData () {     
		
		Skills = new Dictionary<string, SkillData> ();
		
		string text = Resources.Load<TextAsset> ("Data/DataTable_Skill").text;
		JsonData jdata = JsonMapper.ToObject (text);
		JsonData data = jdata ["DatatableSkill"];
		
		
		foreach (string id in data.Keys) {
			SkillData skillData = new SkillData ();
			skillData.Id = id;
			
			skillData.Icon = (string)data [id] ["icon"];
			skillData.Cost = (int)data [id] ["cost"];
			skillData.HitRange = (int)data [id] ["hitRange"];
			
			// Every key under the skill's buff object is copied with its integer or decimal value;
			// non-numeric values are skipped.
			foreach (string key in data[id]["buff"].Keys)
			{
				if (data [id] ["buff"] [key].IsInt) {
					skillData.Buff.Add (key, (int)data [id] ["buff"] [key]);
				} else if (data [id] ["buff"] [key].IsDouble) {
					skillData.Buff.Add (key, (double)data [id] ["buff"] [key]);
				}
			}
			
			Skills.Add (id, skillData);
		}
		
	}
	
	private void loadEquipmentData () {
		Equipments = new Dictionary<int, EquipmentData>();
		
		string text = Resources.Load<TextAsset> ("Data/DataTable_Equipment").text;
		JsonData jdata = JsonMapper.ToObject (text);
		JsonData data = jdata ["DatatableEquipment"];
		
		foreach (string id in data.Keys) { 
			EquipmentData equipData = new EquipmentData ();
			// Equipment ids are JSON property names, so they are parsed to int for the dictionary
			// key; a non-numeric name makes int.Parse throw and stops loading.
			equipData.Id = int.Parse (id);
			equipData.Type = (EquipmentData.EquipmentType)(int)data [id] ["type"];
			equipData.Level = (int)data [id] ["level"];
			
			
			if (data [id] ["exp"].IsInt) {
				equipData.Exp = (int)data [id] ["exp"];
			} else if (data [id] ["exp"].IsDouble) {
				equipData.Exp = (double)data [id] ["exp"];
			}
			
			if (data [id] ["atk"].IsInt) {
				equipData.ATK = (int)data [id] ["atk"];
			} else if (data [id] ["atk"].IsDouble) {
				equipData.ATK = (double)data [id] ["atk"];
			}
			
			if (data [id] ["hp"].IsInt) {
				equipData.HP = (int)data [id] ["hp"];
			} else if (data [id] ["hp"].IsDouble) {
				equipData.HP = (double)data [id] ["hp"];
			}
			
			if (data [id] ["cri"].IsInt) {
				equipData.CRI = (int)data [id] ["cri"];
			} else if (data [id] ["cri"].IsDouble) {
				equipData.CRI = (double)data [id] ["cri"];
			}
			
			Equipments.Add (equipData.Id, equipData);
		}   
		
	}
	
	public string ReadReplayData()
	{
		// Reads from the persistent-data path; a missing file yields an empty string rather than
		// an exception.
		return ReadFile (deviceReplayPath);
	}
	
	
	public void SaveReplayData(ReplayData replay)
	{
		string data = JsonMapper.ToJson (replay);
		UnityEngine.Debug.Log ("data = " + data);
		WriteFile(deviceReplayPath, data);
	}
	
	public void WriteFile(string path, string str)
	{ 
		// StreamWriter replaces any existing file at path; when IsEncrypt is set, the file holds
		// the Base64 text from EncryptData instead of the raw string.
		using (StreamWriter sw = new StreamWriter (path)) {
			if (IsEncrypt) {
				sw.Write (EncryptData (str));
			} else {
				sw.Write (str);
			}
		}
		
	}
	
	public static string ReadFile(string path)
	{
		string text;
		if (File.Exists (path)) {
			using (StreamReader sr = new StreamReader (path)) {
				// Must match the IsEncrypt value used when writing: plain JSON is not valid
				// Base64, so decrypting it throws in Convert.FromBase64String, and encrypted text
				// read plainly comes back as Base64.
				if (IsEncrypt) {
					text = DecryptData (sr.ReadToEnd ());
				} else {
					text = sr.ReadToEnd ();
				}
				
				return text;
			}
		}
		Debug.Log("File is not exists");
		return string.Empty;
	}
	
	public string EncryptData(string dataToEncrypt)
	{
		byte[] bytes = System.Text.Encoding.UTF8.GetBytes(dataToEncrypt);
		ICryptoTransform encryptor = GlobalDataHelper.DataEncryptAlgorithm().CreateEncryptor();
		// The whole message is transformed in one TransformFinalBlock call, and the cipher bytes
		// are Base64-encoded so the file holds text; for example, 16 cipher bytes become 24
		// characters.
		byte[] cipherText_FTB = encryptor.TransformFinalBlock(bytes, 0, bytes.Length);
		return Convert.ToBase64String(cipherText_FTB, 0, cipherText_FTB.Length);
	}
	
	public static string DecryptData(string dataToDecrypt)
	{
		// Reverses EncryptData step by step: Base64 decode, decrypt with an algorithm from the
		// same GlobalDataHelper call, then UTF-8 decode.
		byte[] cipherBytes = Convert.FromBase64String(dataToDecrypt);
		ICryptoTransform decryptor = GlobalDataHelper.DataEncryptAlgorithm().CreateDecryptor();
		byte[] plainBytes = decryptor.TransformFinalBlock(cipherBytes, 0, cipherBytes.Length);
		return System.Text.Encoding.UTF8.GetString(plainBytes);
	}
	
	
	
}
