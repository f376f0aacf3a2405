/*
 * Persists game data in Unity PlayerPrefs, one key per kind of data, with each value stored as
 * encoded text. Every Write method serializes its object to a JSON string, passes it through
 * Encrypt, stores the result and calls PlayerPrefs.Save. Every Read method starts from a newly
 * constructed object and overwrites it from the decrypted JSON only when the key exists, so a
 * missing key yields that object's defaults. Encrypt XORs each character with a fixed key and then
 * Base64-encodes the UTF-8 bytes; Decrypt undoes those steps in reverse order.
 */
using System;
using UnityEngine;
using System.Text;
using JsonObject;

public static class PlayerPrefsSaver
{
    // Constants.
    private const string USER_DATA_KEY = "UserData";
    /// <summary>
    /// Read methods look values up by these exact strings, so changing one makes previously stored
    /// data under it unreachable.
    /// </summary>
    private const string SOCIAL_DATA_KEY = "SocialData";
    private const string USER_OPTIONS_KEY = "OptionsData";
    private const string VIRAL_DATA_KEY = "ViralData";
    private const string LEVELS_TOP_DATA_KEY = "LevelsTopData";
    private const string SOCIAL_DATA_CONTAINER = "SocialDataContrainer";
    private const string ACTIONS_DATA_KEY = "Actions";

    /// <summary>
    /// A single key used for both directions by EncryptOrDecrypt.
    /// </summary>
    private const int SECRET_KEY = 18;

    public static void WriteUserData(UserData data)
    {
        // Convert data to json.
        string input = data.ToJsonString();
        // Encrypt.		
        PlayerPrefs.SetString(USER_DATA_KEY, Encrypt(input));
        // Save.
        PlayerPrefs.Save();
    }
	
    /// <summary>
    /// The decrypted text goes to UserData as a string, which builds its own JSON object, whereas
    /// most other Read methods build the JSON object here.
    /// </summary>
    public static UserData ReadUserData()
    {
        UserData result = new UserData();
        if (PlayerPrefs.HasKey(USER_DATA_KEY))
        {
            string encodedString = PlayerPrefs.GetString(USER_DATA_KEY);
            result.ReadFormJson(Decrypt(encodedString));
        }
        return result;
    }

    public static void WriteSocialData(SocialData data)
    {
        // Convert data to json.
        string input = data.ToJsonString();
        // Encrypt.		
        PlayerPrefs.SetString(SOCIAL_DATA_KEY, Encrypt(input));
        // Save.
        PlayerPrefs.Save();
    }

    public static SocialData ReadSocialData()
    {
        SocialData result = new SocialData();
        if (PlayerPrefs.HasKey(SOCIAL_DATA_KEY))
        {
            string unEncodedData = Decrypt(PlayerPrefs.GetString(SOCIAL_DATA_KEY));
            JSON json = new JSON(unEncodedData);
            result.ReadFromJson(json);
        }
        return result;
    }

    public static UserOptions ReadUserOptions()
    {
        UserOptions result = new UserOptions();
        if (PlayerPrefs.HasKey(USER_OPTIONS_KEY))
        {
            string unEncodedData = Decrypt(PlayerPrefs.GetString(USER_OPTIONS_KEY));
            result.ReadFromJson(new JsonObject.JSON(unEncodedData));
        }
        return result;
    }

    public static void WriteUserOptions(UserOptions options)
    {
        // Convert data to json.
        string input = options.ToJsonString();
        // Encrypt.		
        PlayerPrefs.SetString(USER_OPTIONS_KEY, Encrypt(input));
        // Save.
        PlayerPrefs.Save();
    }

    public static void WriteViralData(ViralDataModel.ViralData data)
    {
        // Convert data to json.
        string input = data.ToJsonString();
        // Encrypt.		
        PlayerPrefs.SetString(VIRAL_DATA_KEY, Encrypt(input));
        // Save.
        PlayerPrefs.Save();
    }

    /// <summary>
    /// ViralData likewise receives the decrypted string directly rather than a parsed JSON object.
    /// </summary>
    public static ViralDataModel.ViralData ReadViralData()
    {
        ViralDataModel.ViralData result = new ViralDataModel.ViralData();
        if (PlayerPrefs.HasKey(VIRAL_DATA_KEY))
        {
            result.ReadFromJson(Decrypt(PlayerPrefs.GetString(VIRAL_DATA_KEY)));
        }
        return result;
    }

    public static LevelsTop.LevelsTopData ReadLevelsTopData()
    {
        LevelsTop.LevelsTopData result = new LevelsTop.LevelsTopData();
        if (PlayerPrefs.HasKey(LEVELS_TOP_DATA_KEY))
        {
            string unEncodedData = Decrypt(PlayerPrefs.GetString(LEVELS_TOP_DATA_KEY));
            JSON json = new JSON(unEncodedData);
            result.ReadFromJson(json);
        }
        return result;
    }

    public static void WriteLevelsTopData(LevelsTop.LevelsTopData data)
    {
        // Convert data to json.
        string input = data.ToJsonString();
        // Encrypt.		
        PlayerPrefs.SetString(LEVELS_TOP_DATA_KEY, Encrypt(input));
        // Save.
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Takes the JSON object's serialized text instead of calling a ToJsonString method, as
    /// WriteActionsData does too.
    /// </summary>
    public static void WriteSocialDataContainer(SocialDataContainer data)
    {
        // Convert data to json.
        string input = data.ToJsonObject().serialized;
        // Encrypt.		
        PlayerPrefs.SetString(SOCIAL_DATA_CONTAINER, Encrypt(input));
        // Save.
        PlayerPrefs.Save();
    }

    public static SocialDataContainer ReadSocialDataContainer()
    {
        SocialDataContainer data = new SocialDataContainer();
        if (PlayerPrefs.HasKey(SOCIAL_DATA_CONTAINER))
        {
            var json = new JSON(Decrypt(PlayerPrefs.GetString(SOCIAL_DATA_CONTAINER)));
            data.ReadFromJson(json);
        }

        return data;
    }

    /// <summary>
    /// Removes the stored value, so the next ReadSocialDataContainer returns a newly constructed
    /// container that was never filled. This method does not call PlayerPrefs.Save.
    /// </summary>
    public static void CleanSocialDataContainer()
    {
        PlayerPrefs.DeleteKey(SOCIAL_DATA_CONTAINER);
    }

    public static void WriteActionsData(ZenviFen.ActionsDataModel data)
    {
        string input = data.ToJsonObject().serialized;
        PlayerPrefs.SetString(ACTIONS_DATA_KEY, Encrypt(input));
        PlayerPrefs.Save();
    }

    public static ZenviFen.ActionsDataModel ReadActionsData()
    {
        ZenviFen.ActionsDataModel data = new ZenviFen.ActionsDataModel();
        if (PlayerPrefs.HasKey(ACTIONS_DATA_KEY))
        {
            var json = new JSON(Decrypt(PlayerPrefs.GetString(ACTIONS_DATA_KEY)));
            data.ReadFromJson(json);
        }
        return data;
    }

    /// <summary>
    /// XOR comes first, then UTF-8 and Base64. Any XORed characters that are control characters are
    /// therefore stored as plain Base64 text, and Decrypt must undo Base64 before applying the XOR.
    /// </summary>
    private static string Encrypt(string input)
    {
        string tmp = EncryptOrDecrypt(input, SECRET_KEY);
        string result = Convert.ToBase64String(Encoding.UTF8.GetBytes(tmp));
        return result;
    }

    /// <summary>
    /// Exact inverse of Encrypt: Base64 to bytes, bytes to UTF-8 text, then the same XOR. The XOR
    /// restores each character because applying it twice with one key cancels out. Text in storage
    /// that is not valid Base64 makes Convert.FromBase64String throw a FormatException.
    /// </summary>
    private static string Decrypt(string input)
    {
        string tmp = Encoding.UTF8.GetString(Convert.FromBase64String(input));
        string result = EncryptOrDecrypt(tmp, SECRET_KEY);
        return result;
    }

    /// <summary>
    /// XORs each UTF-16 char with the key, so one function both encodes and decodes. Illustration
    /// with key 3: code 65 becomes 65 ^ 3 = 66, and 66 ^ 3 gives 65 back. Empty text yields an
    /// empty string.
    /// </summary>
    private static string EncryptOrDecrypt(string text, int key)
    {
        StringBuilder inSb = new StringBuilder(text);
        StringBuilder outSb = new StringBuilder(text.Length);
        char c;
        for (int i = 0; i < text.Length; i++)
        {
            c = inSb[i];
            c = (char)(c ^ key);
            outSb.Append(c);
        }
        return outSb.ToString();
    }
}
