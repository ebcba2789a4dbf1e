/*
 * Game settings and progress flags are stored in Unity PlayerPrefs through the PlayerPrefsX
 * encrypted string and int accessors, each keyed by a constant in SaveKeyConst and all given the
 * same password constant. Every public setter writes its key and then flushes with
 * PlayerPrefs.Save. Booleans are stored as the ints 1 and 0. The version-number key marks that
 * save data exists: Save and InitSave write it, Load copies nothing into UserData without it, and
 * ClearSave removes it along with every other key found by reflection over SaveKeyConst.
 */
using System.Text;
using System.Reflection;
using System;
using UnityEngine;
using Dortefen.Utility;

/// <summary>
/// セーブデータの読み込みと書き込みを行うクラスです
/// </summary>
public static class SaveDataManager
{
	/// <summary>
	/// DeleteAll finds every public string field of this class by reflection, so any key constant
	/// added here is also erased by ClearSave.
	/// </summary>
	public class SaveKeyConst
	{
		public const string SAVE_KEY_VERSION_NO = "versionNo";
		public const string SAVE_KEY_LANGUAGE = "language";
		public const string SAVE_KEY_BGM_IS_MUTE = "bgmIsMute";
		public const string SAVE_KEY_SE_IS_MUTE = "seIsMute";
		public const string SAVE_KEY_REACHED_MAX_LEVEL_NORMAL = "reachedMaxLevelNormal";
		public const string SAVE_KEY_REACHED_MAX_LEVEL_HELL = "reachedMaxLevelHell";
		public const string SAVE_KEY_IS_HELL_MODE = "isHellMode";
		public const string SAVE_KEY_IS_VIEW_RELEASE_HELL_MODE_POPUP = "isViewReleaseHellModePopup";
		public const string SAVE_KEY_IS_AD_DELETE_PURCHASED = "isAdDeletePurchased";
		public const string SAVE_KEY_ACHIEVE_DATA = "achieveData";
		public const string SAVE_KEY_IS_ARMOR_GET_PRESSED = "armorGetIsPressed";
		public const string SAVE_KEY_IS_FIRST_TUTORIAL = "firstTutorial";
	}

    /// <summary>
    /// Every encrypted read and write in this class receives this same value.
    /// </summary>
    private const string EncriptPassword = @"ENCRIPT_PASSWORD_PLACEHOLDER";//英数6～8桁くらいがいい

    //--------------------------------------------
    //設定値

    /// <summary>言語</summary>
    public static void SaveLanguage(string val) {
        PlayerPrefsX.SetEncriptString(SaveKeyConst.SAVE_KEY_LANGUAGE, val, EncriptPassword);
        // Each setter flushes at once, so the value is written to storage without waiting for a
        // later Save call.
        PlayerPrefs.Save();
    }

    public static string LoadLanguage() {
        return PlayerPrefsX.GetEncriptString(SaveKeyConst.SAVE_KEY_LANGUAGE, EncriptPassword);
    }

    /// <summary>BGMが消音しているかどうか</summary>
    public static void SaveBgmIsMute(bool val) {
        PlayerPrefsX.SetEncriptInt(SaveKeyConst.SAVE_KEY_BGM_IS_MUTE, BoolToInt(val), EncriptPassword);
        PlayerPrefs.Save();
    }

    public static bool LoadBgmIsMute() {
        // The stored int goes through IntToBool, so only a stored 1 reads back as true.
        return IntToBool(PlayerPrefsX.GetEncriptInt(SaveKeyConst.SAVE_KEY_BGM_IS_MUTE, EncriptPassword));
    }

    /// <summary>SEが消音しているかどうか</summary>
    public static void SaveSeIsMute(bool val) {
        PlayerPrefsX.SetEncriptInt(SaveKeyConst.SAVE_KEY_SE_IS_MUTE, BoolToInt(val), EncriptPassword);
        PlayerPrefs.Save();
    }

    public static bool LoadSeIsMute() {
        return IntToBool(PlayerPrefsX.GetEncriptInt(SaveKeyConst.SAVE_KEY_SE_IS_MUTE, EncriptPassword));
    }

    /// <summary>通常難易度　ゲームクリア到達済みかどうか</summary>
    public static void SaveReachedMaxLevelNormal(int val) {
        // The int is stored exactly as given, with no conversion.
        PlayerPrefsX.SetEncriptInt(SaveKeyConst.SAVE_KEY_REACHED_MAX_LEVEL_NORMAL, val, EncriptPassword);
        PlayerPrefs.Save();
    }

    public static int LoadReachedMaxLevelNormal() {
        return PlayerPrefsX.GetEncriptInt(SaveKeyConst.SAVE_KEY_REACHED_MAX_LEVEL_NORMAL, EncriptPassword);
    }

    /// <summary>激ムズ難易度　ゲームクリア到達済みかどうか</summary>
    public static void SaveReachedMaxLevelHell(int val) {
        PlayerPrefsX.SetEncriptInt(SaveKeyConst.SAVE_KEY_REACHED_MAX_LEVEL_HELL, val, EncriptPassword);
        PlayerPrefs.Save();
    }

    public static int LoadReachedMaxLevelHell() {
        return PlayerPrefsX.GetEncriptInt(SaveKeyConst.SAVE_KEY_REACHED_MAX_LEVEL_HELL, EncriptPassword);
    }

    /// <summary>激ムズ難易度モード切替</summary>
    public static void SaveIsHellMode(bool val) {
        PlayerPrefsX.SetEncriptInt(SaveKeyConst.SAVE_KEY_IS_HELL_MODE, BoolToInt(val), EncriptPassword);
        PlayerPrefs.Save();
    }

    public static bool LoadIsHellMode() {
        return IntToBool(PlayerPrefsX.GetEncriptInt(SaveKeyConst.SAVE_KEY_IS_HELL_MODE, EncriptPassword));
    }

    public static void SaveIsViewReleaseHellModePopup(bool val){
        PlayerPrefsX.SetEncriptInt(SaveKeyConst.SAVE_KEY_IS_VIEW_RELEASE_HELL_MODE_POPUP, BoolToInt(val), EncriptPassword);
        PlayerPrefs.Save();


    }
    public static bool LoadIsViewReleaseHellModePopup(){
        return IntToBool(PlayerPrefsX.GetEncriptInt(SaveKeyConst.SAVE_KEY_IS_VIEW_RELEASE_HELL_MODE_POPUP,EncriptPassword));
    }

    /// <summary>広告消去課金状態</summary>
    public static void SaveIsAdDeletePurchased(bool val) {
        PlayerPrefsX.SetEncriptInt(SaveKeyConst.SAVE_KEY_IS_AD_DELETE_PURCHASED, BoolToInt(val), EncriptPassword);
        PlayerPrefs.Save();
    }

    public static bool LoadIsAdDeletePurchased() {
        return IntToBool(PlayerPrefsX.GetEncriptInt(SaveKeyConst.SAVE_KEY_IS_AD_DELETE_PURCHASED, EncriptPassword));
    }

	/// <summary>アチーブメントデータ</summary>
	public static void SaveAchieveData(string val) {
		PlayerPrefsX.SetEncriptString(SaveKeyConst.SAVE_KEY_ACHIEVE_DATA, val, EncriptPassword);
		PlayerPrefs.Save();
	}

	public static string LoadAchieveData() {
		return PlayerPrefsX.GetEncriptString(SaveKeyConst.SAVE_KEY_ACHIEVE_DATA, EncriptPassword);
	}

	public static void DeleteAchieveData() {
		// Deletion needs only the key name, so no password is passed, and the next LoadAchieveData
		// reads a key that is no longer present.
		PlayerPrefs.DeleteKey(SaveKeyConst.SAVE_KEY_ACHIEVE_DATA);
		PlayerPrefs.Save();
	}

	/// <summary>防具がもらえるボタンが押下されたかどうか</summary>
	public static void SaveIsArmorGetPressed(bool val) {
		PlayerPrefsX.SetEncriptInt(SaveKeyConst.SAVE_KEY_IS_ARMOR_GET_PRESSED, BoolToInt(val), EncriptPassword);
		PlayerPrefs.Save();
	}

	public static bool LoadIsArmorGetPressed() {
		return IntToBool(PlayerPrefsX.GetEncriptInt(SaveKeyConst.SAVE_KEY_IS_ARMOR_GET_PRESSED, EncriptPassword));
	}

	/// <summary>初回チュートリアル通過フラグ</summary>
	public static void SaveFirstTutorial(bool val) {
		PlayerPrefsX.SetEncriptInt(SaveKeyConst.SAVE_KEY_IS_FIRST_TUTORIAL, BoolToInt(val), EncriptPassword);
		PlayerPrefs.Save();
	}

	public static bool LoadFirstTutorial() {
		return IntToBool(PlayerPrefsX.GetEncriptInt(SaveKeyConst.SAVE_KEY_IS_FIRST_TUTORIAL, EncriptPassword));
	}

	public static bool HasSaveData() {
		// Only the version key decides whether save data exists, and the other keys can be present
		// without it.
		return PlayerPrefs.HasKey(SaveKeyConst.SAVE_KEY_VERSION_NO);
	}

	public static bool DifferentVersionNo(string clientVersionNo) {
		// This is an exact string comparison, so any difference in the caller's version string,
		// even whitespace, counts as a different version.
		return clientVersionNo != PlayerPrefsX.GetEncriptString(SaveKeyConst.SAVE_KEY_VERSION_NO, EncriptPassword);
	}

	/// <summary>
	/// セーブデータの初期化を行う
	/// </summary>
	public static void InitSave(string bundleVersion) {
		Debug.Log("--- init save. ---");
		// Deleting the version key first means Save writes it again with the given bundle version,
		// while every other key is left untouched.
		PlayerPrefs.DeleteKey(SaveKeyConst.SAVE_KEY_VERSION_NO);
		Save(bundleVersion);
	}

	/// <summary>
	/// セーブデータの中身をからっぽにする
	/// </summary>
	public static void ClearSave() {
		Debug.Log("--- clear save. ---");
		// Unlike InitSave, this removes every key listed in SaveKeyConst, so HasSaveData returns
		// false until Save runs again.
		DeleteAll();
	}

	/// <summary>
	/// セーブ
	/// </summary>
	public static void Save(string bundleVersion){
		Debug.Log("--- save start. ---");

		// The builder collects key=[value] pairs into one log line.
		StringBuilder sb = new StringBuilder();

		// Only the version number is written here, and every other value is persisted by its own
		// setter.
		PlayerPrefsX.SetEncriptString(SaveKeyConst.SAVE_KEY_VERSION_NO, bundleVersion, EncriptPassword);
		AppendSaveLog(sb, SaveKeyConst.SAVE_KEY_VERSION_NO, bundleVersion);

        PlayerPrefs.Save();

		Debug.Log(sb.ToString());
		Debug.Log("--- save end. ---");
	}

	/// <summary>
	/// ロード
	/// </summary>
	public static void Load() {
		Debug.Log("--- load start. ---");

		// Without the version key nothing is copied, so UserData keeps the values it already held.
		if(!HasSaveData()){
			Debug.LogWarning("no save data.");
            return;
        }

		// Only these four values are copied into UserData, and language, mute, tutorial and the
		// other flags are not read here.
		UserData.ReachedMaxLevelNormal = SaveDataManager.LoadReachedMaxLevelNormal();
		Debug.Log("ReachedMaxLevelNormal:" + UserData.ReachedMaxLevelNormal);
        
        UserData.ReachedMaxLevelHell = SaveDataManager.LoadReachedMaxLevelHell();
		Debug.Log("ReachedMaxLevelHell:" + UserData.ReachedMaxLevelHell);

		UserData.isHellMode = SaveDataManager.LoadIsHellMode();
		Debug.Log("isHellMode:" + UserData.isHellMode);        

        UserData.isAdDeletePurchased = SaveDataManager.LoadIsAdDeletePurchased();
		Debug.Log("isAdDeletePurchased:" + UserData.isAdDeletePurchased);

		Debug.Log("--- load end. ---");
	}

    /// <summary>
    /// 全てのキーを削除する(データを初期値に初期化)
    /// </summary>
    private static void DeleteAll() {
        // The instance serves only for GetType and as the GetValue target; GetFields with no flags
        // returns the public fields, including const ones, whose values are read as static.
        SaveKeyConst saveKeyConst = new SaveKeyConst();
        FieldInfo[] fields = saveKeyConst.GetType().GetFields();
        foreach (FieldInfo field in fields){
            if(field.FieldType != typeof(string)){
				continue;
            }
            string _val = field.GetValue(saveKeyConst) as string;
            Debug.Log(field.Name + " : " + _val);
            if (string.IsNullOrEmpty(_val)) {
                continue;
            } 
            // For example, the field SAVE_KEY_LANGUAGE yields the key language, which is deleted
            // here, while non-string and empty values are skipped.
            PlayerPrefs.DeleteKey(_val);
        }

        PlayerPrefs.Save();
    }

	/// <summary>
	/// セーブ・ロード時のログを作ります
	/// </summary>
	private static void AppendSaveLog(StringBuilder sb, string key, string val) {
		// A separator goes only between entries, so two calls produce a line such as
		// versionNo=[1.0], language=[ja].
		if(sb.Length > 0) {
			sb.Append(", ");
		}
		sb.Append(key);
		sb.Append("=[");
		sb.Append(val);
		sb.Append("]");
	}

	//boolをintに(1/0)
	private static int BoolToInt(bool param)
	{
		if (param)
		{
			return 1;
		}
		else
		{
			return 0;
		}
	}

	//intをboolに(1/0)
	private static bool IntToBool(int param)
	{
		// Only exactly 1 maps to true, and 0, 2 or -1 all map to false.
		if (param == 1)
		{
			return true;
		}
		else
		{
			return false;	
		}		
	}

	//日本語の文字列をBase64Stringに変換する
	private static string UnicodeBase64Encoding(string str)
	{
		// Null and empty input both encode to an empty string, so decoding cannot tell them apart.
		if(string.IsNullOrEmpty(str)) {
			return string.Empty;
		}
		// Encoding.Unicode is UTF-16 little-endian, so "A" becomes the bytes 41 00 and encodes to
		// QQA=.
		return Convert.ToBase64String(Encoding.Unicode.GetBytes(str));
	}
    
	//Base64Stringを日本語の文字列に戻す
	private static string UnicodeBase64Decoding(string str)
	{
		if (string.IsNullOrEmpty(str)) {
			return string.Empty;
		}
        // The input must be valid Base64, because Convert.FromBase64String throws a
        // FormatException otherwise.
        return Encoding.Unicode.GetString(Convert.FromBase64String(str));
	}

    /// <summary>
    /// オブジェクトをセーブデータとしてセットする
    /// </summary>
    private static void SetObject<T>(string key, T obj) {
        // JsonUtility writes only the fields Unity can serialize, and no PlayerPrefs.Save follows
        // here, unlike in the public setters.
        string _json = JsonUtility.ToJson(obj);
        PlayerPrefsX.SetEncriptString(key, _json, EncriptPassword);
    }

    /// <summary>
    /// オブジェクトをセーブデータから取得する
    /// </summary>
    private static T GetObject<T>(string key) {
        string _json = PlayerPrefsX.GetEncriptString(key, EncriptPassword);
        // T must match the type that was stored, since FromJson creates a T and fills in only the
        // fields whose names appear in the JSON.
        return JsonUtility.FromJson<T>(_json);
    }
}
