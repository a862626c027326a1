/*
 * Static helpers for a score-based rank ladder and for checking text input. GetRankTitle sorts a
 * score into bands whose upper bounds are 1000, 2000, 3500 and 5000, with everything above 5000 in
 * one band. The medal, crown and name lookups each call it and map the resulting RankTitle to a
 * resource name or display title. The input checks test strings with a per-character loop or
 * anchored regular expressions.
 */
using System.Text.RegularExpressions;
using UnityEngine;

public static class Helper
{
	/// <summary>
	/// Returns the upper bound of the score's band. For example, 1500 gives 2000 and 3500 gives
	/// 3500. Negative scores fall into the first branch and give 1000, and any score above 5000
	/// also gives 5000, so the top band has no higher target.
	/// </summary>
	public static int GetNextRankScore(int score){
		int nextScore = 0;
		if (score <= 1000)
			nextScore = 1000;
		else if (score > 1000 && score <= 2000)
			nextScore = 2000;
		else if (score > 2000 && score <= 3500)
			nextScore = 3500;
		else if (score > 3500 && score <= 5000) {
			nextScore = 5000;
		} else if (score > 5000) {
			nextScore = 5000;
		}
		return nextScore;
	}
	/// <summary>
	/// Only a score of exactly 0 gives None. Negative scores match no branch and keep the Bronze
	/// default. For example, 2500 lies in (2000, 3500] and gives Gold.
	/// </summary>
	public static RankTitle GetRankTitle(int score){
		RankTitle title = RankTitle.Bronze;
		if (score == 0) {
			title = RankTitle.None;
		} else if (score > 0 && score <= 1000) {
			title = RankTitle.Bronze;
		} else if (score > 1000 && score <= 2000) {
			title = RankTitle.Silver;
		} else if (score > 2000 && score <= 3500) {
			title = RankTitle.Gold;
		} else if (score > 3500 && score <= 5000) {
			title = RankTitle.Platinum;
		} else if (score > 5000) {
			title = RankTitle.Diamond;
		}
		return title;
	}
	/// <summary>
	/// None shares the bronze icon and Diamond reuses the platinum icon, so every score gets a
	/// non-empty name.
	/// </summary>
	public static string GetRankTitlePath(int score){
		string imagePath = string.Empty;
		RankTitle title = GetRankTitle (score);
		if (title == RankTitle.None) {
			imagePath = "Medal_bronze_icon_grphs";
		} else if (title == RankTitle.Bronze) {
			imagePath = "Medal_bronze_icon_grphs";
		} else if (title == RankTitle.Silver) {
			imagePath = "Medal_silver_icon_grphs";
		} else if (title == RankTitle.Gold) {
			imagePath = "Medal_gold_icon_grphs";
		} else if (title == RankTitle.Platinum) {
			imagePath = "Medal_platinum_icon_grphs";
		} else if (title == RankTitle.Diamond) {
			imagePath = "Medal_platinum_icon_grphs";
		}
		return imagePath;
	}
	/// <summary>
	/// Uses the same band mapping as GetRankTitlePath but returns title background names.
	/// </summary>
	public static string GetRankTitleBgPath(int score){
		string imagePath = string.Empty;
		RankTitle title = GetRankTitle (score);
		if (title == RankTitle.None) {
			imagePath = "Medal_bronze_title_bg_grphs";
		} else if (title == RankTitle.Bronze) {
			imagePath = "Medal_bronze_title_bg_grphs";
		} else if (title == RankTitle.Silver) {
			imagePath = "Medal_silver_title_bg_grphs";
		} else if (title == RankTitle.Gold) {
			imagePath = "Medal_gold_title_bg_grphs";
		} else if (title == RankTitle.Platinum) {
			imagePath = "Medal_platinum_title_bg_grphs";
		} else if (title == RankTitle.Diamond) {
			imagePath = "Medal_platinum_title_bg_grphs";
		}
		return imagePath;
	}
	/// <summary>
	/// Returns the display title for the band. A score of 0 gets the same title as Bronze.
	/// </summary>
	public static string GetRankTitleName(int score){
		string title = string.Empty;
		RankTitle ti = GetRankTitle (score);
		if (ti == RankTitle.None) {
			title = "青铜骑士";
		} else if (ti == RankTitle.Bronze) {
			title = "青铜骑士";
		} else if (ti == RankTitle.Silver) {
			title = "白银骑士";
		} else if (ti == RankTitle.Gold) {
			title = "黄金骑士";
		} else if (ti == RankTitle.Platinum) {
			title = "白金骑士";
		} else if (ti == RankTitle.Diamond) {
			title = "钻石骑士";
		}
		return title;
	}
	/// <summary>
	/// Unlike the medal lookups, None (score 0) matches no branch here and returns an empty string.
	/// Diamond shares the platinum crown.
	/// </summary>
	public static string GetRankTitleCrownPath(int score){
		string path = string.Empty;
		RankTitle title = GetRankTitle (score);
		if (title == RankTitle.Bronze) {
			path = "Bronze_Crown";
		} else if (title == RankTitle.Silver) {
			path = "Silver_Crown";
		} else if (title == RankTitle.Gold) {
			path = "Gold_Crown";
		} else if (title == RankTitle.Platinum) {
			path = "Plantinum_Crown";
		} else if (title == RankTitle.Diamond) {
			path = "Plantinum_Crown";
		}
		return path;
	}
	/// <summary>
	/// As with the crown lookup, a score of 0 returns an empty string and Diamond shares the
	/// platinum name.
	/// </summary>
	public static string GetRankTitleNamePath(int score){
		string path = string.Empty;
		RankTitle title = GetRankTitle (score);
		if (title == RankTitle.Bronze) {
			path = "Medal_bronze_title_grphs";
		} else if (title == RankTitle.Silver) {
			path = "Medal_silver_title_grphs";
		} else if (title == RankTitle.Gold) {
			path = "Medal_gold_title_grphs";
		} else if (title == RankTitle.Platinum) {
			path = "Medal_platinum_title_grphs";
		} else if (title == RankTitle.Diamond) {
			path = "Medal_platinum_title_grphs";
		}
		return path;
	}
	/// <summary>
	/// Returns true if any single character lies in U+4E00 to U+9FA5, and logs the outcome either
	/// way. A null content makes Regex.IsMatch throw.
	/// </summary>
	public static bool HasChinese(string content)
	{
		string matchStr = "[\\u4e00-\\u9fa5]";
		if(Regex.IsMatch(content,matchStr))
		{
			Debug.Log("HasChinese");
			return true;
		}
		Debug.Log("Has Not Chinese");
		return false;
	}
	
	/// <summary>
	/// An empty string returns false. Otherwise every character must pass char.IsNumber, which
	/// accepts any Unicode numeric character, not only 0-9. A null str passes the empty check and
	/// then throws in the loop.
	/// </summary>
	public static bool IsInterger(string str)
	{
		if(str == string.Empty)
			return false;
		foreach( char item in str)
		{
			if(char.IsNumber(item))
				continue;
			else
				return false;
		}
		return true;
	}
	
	/// <summary>
	/// The ^, + and $ anchors require a non-empty string made only of ASCII letters and digits.
	/// </summary>
	public static bool IsIntergerOrLetter(string content)
	{
		Regex reg = new Regex("^[A-Za-z0-9]+$");
		return reg.IsMatch(content);
	}
	
	/// <summary>
	/// Also admits underscore and characters in U+4E00 to U+9FA5.
	/// </summary>
	public static bool IsIntergerOrLetterOrChinese(string content)
	{
		Regex reg = new Regex(@"^[\u4e00-\u9fa5_a-zA-Z0-9]+$");
		return reg.IsMatch(content);
	}
	
	/// <summary>
	/// Adds \s, so tabs and newlines also pass, and a string of only spaces matches.
	/// </summary>
	public static bool IsIntergerOrLetterOrChineseOrSpace(string content)
	{
		Regex reg = new Regex(@"^[\u4e00-\u9fa5_a-zA-Z0-9\s]+$");
		return reg.IsMatch(content);
	}
}
