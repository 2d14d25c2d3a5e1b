using UnityEngine;
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using LitJson;

public class VersionInfo
{
	public string Version;
	public string PackageName;
	public string ServerStatus;
	public string Message;
	public string ServerURL;
	public string AppURL;
	public string ChatServerURL;
	public string PatchURL;
	public string CSURL;
	public string IntroURL;
	public string Pkey;
    public bool AllowGuestLogin;
    public string SecretKey1;
    public string SecretKey2;
}

public class VersionChecker : Singleton<VersionChecker>
{
    public const string DefaultVersionString = "999";

    public bool TEST_SERVER = true;
    public string BundleVersion = "0";

    private GameObject SendTarget;
    private string MethodName;

    private string BundleIdentifier = string.Empty;
    private string VersionURL = string.Empty;

    private Dictionary<string, VersionInfo> dicVersions = new Dictionary<string, VersionInfo>();
    private string Version;
    private string TableVersion;

    StringBuilder text = new StringBuilder();
    bool CanSkip;
    bool MatchFile;

    public static string PatchUrl;

    #region Get Info
    string serverStatus
    {
        get
        {
            VersionInfo findInfo_default = GetVersionInfo(DefaultVersionString);
            VersionInfo findInfo = GetVersionInfo("1.0.0");

            if (findInfo != null && !string.IsNullOrEmpty(findInfo.ServerStatus))
            {
                return findInfo.ServerStatus;
            }
            else if (findInfo_default != null && !string.IsNullOrEmpty(findInfo_default.ServerStatus))
            {
                return findInfo_default.ServerStatus;
            }

            return string.Empty;
        }
    }
    
    string secretKey1
    {
        get
        {
            VersionInfo findInfo_default = GetVersionInfo(DefaultVersionString);
            VersionInfo findInfo = GetVersionInfo("1.0.0");

            if (findInfo != null && !string.IsNullOrEmpty(findInfo.SecretKey1))
            {
                return findInfo.SecretKey1;
            }
            else if (findInfo_default != null && !string.IsNullOrEmpty(findInfo_default.SecretKey1))
            {
                return findInfo_default.SecretKey1;
            }

            return string.Empty;
        }
    }

    string secretKey2
    {
        get
        {
            VersionInfo findInfo_default = GetVersionInfo(DefaultVersionString);
            VersionInfo findInfo = GetVersionInfo("1.0.0");

            if (findInfo != null && !string.IsNullOrEmpty(findInfo.SecretKey2))
            {
                return findInfo.SecretKey2;
            }
            else if (findInfo_default != null && !string.IsNullOrEmpty(findInfo_default.SecretKey2))
            {
                return findInfo_default.SecretKey2;
            }

            return string.Empty;
        }
    }

    public string patchURL
    {
        get
        {
            VersionInfo findInfo_default = GetVersionInfo(DefaultVersionString);
            VersionInfo findInfo = GetVersionInfo("1.0.0");

            if (findInfo != null && !string.IsNullOrEmpty(findInfo.PatchURL))
            {
                return findInfo.PatchURL;
            }
            else if (findInfo_default != null && !string.IsNullOrEmpty(findInfo_default.PatchURL))
            {
                return findInfo_default.PatchURL;
            }

            return string.Empty;
        }
    }

    public string appURL
    {
        get
        {
            VersionInfo findInfo_default = GetVersionInfo(DefaultVersionString);
			VersionInfo findInfo = GetVersionInfo("1.0.0");
			if (findInfo == null)
			{
				foreach(var versionPair in dicVersions)
				{
					if(versionPair.Value.Version.CompareTo(DefaultVersionString) != 0)
					{
						findInfo = versionPair.Value;
					}
				}
			}
			
            if (findInfo != null && !string.IsNullOrEmpty(findInfo.AppURL))
            {
                return findInfo.AppURL;
            }
            else if (findInfo_default != null && !string.IsNullOrEmpty(findInfo_default.AppURL))
            {
                return findInfo_default.AppURL;
            }

            return string.Empty;
        }
    }

    string message
    {
        get
        {
            VersionInfo findInfo_default = GetVersionInfo(DefaultVersionString);
            VersionInfo findInfo = GetVersionInfo("1.0.0");

            if (findInfo != null && !string.IsNullOrEmpty(findInfo.Message))
            {
                return findInfo.Message;
            }
            else if (findInfo_default != null && !string.IsNullOrEmpty(findInfo_default.Message))
            {
                return findInfo_default.Message;
            }

            return string.Empty;
        }
    }

    public string chatServerURL
    {
        get
        {
            VersionInfo findInfo_default = GetVersionInfo(DefaultVersionString);
            VersionInfo findInfo = GetVersionInfo("1.0.0");

            if (findInfo != null && !string.IsNullOrEmpty(findInfo.ChatServerURL))
            {
                return findInfo.ChatServerURL;
            }
            else if (findInfo_default != null && !string.IsNullOrEmpty(findInfo_default.ChatServerURL))
            {
                return findInfo_default.ChatServerURL;
            }

            return string.Empty;
        }
    }

    string serverURL
    {
        get
        {
            VersionInfo findInfo_default = GetVersionInfo(DefaultVersionString);
            VersionInfo findInfo = GetVersionInfo("1.0.0");

            if (findInfo != null && !string.IsNullOrEmpty(findInfo.ServerURL))
            {
                return findInfo.ServerURL;
            }
            else if (findInfo_default != null && !string.IsNullOrEmpty(findInfo_default.ServerURL))
            {
                return findInfo_default.ServerURL;
            }

            return string.Empty;
        }
    }

    public string csUrl
    {
        get
        {
            VersionInfo findInfo_default = GetVersionInfo(DefaultVersionString);
            VersionInfo findInfo = GetVersionInfo("1.0.0");

            if (findInfo != null && !string.IsNullOrEmpty(findInfo.CSURL))
            {
                return findInfo.CSURL;
            }
            else if (findInfo_default != null && !string.IsNullOrEmpty(findInfo_default.CSURL))
            {
                return findInfo_default.CSURL;
            }

            return string.Empty;
        }
    }

    public string introURL
    {
        get
        {
            VersionInfo findInfo_default = GetVersionInfo(DefaultVersionString);
            VersionInfo findInfo = GetVersionInfo("1.0.0");

            if (findInfo != null && !string.IsNullOrEmpty(findInfo.IntroURL))
            {
                return findInfo.IntroURL;
            }
            else if (findInfo_default != null && !string.IsNullOrEmpty(findInfo_default.IntroURL))
            {
                return findInfo_default.IntroURL;
            }

            return string.Empty;
        }
    }

    public string pkey
    {
        get
        {
            VersionInfo findInfo_default = GetVersionInfo(DefaultVersionString);
            VersionInfo findInfo = GetVersionInfo("1.0.0");

            if (findInfo != null && !string.IsNullOrEmpty(findInfo.Pkey))
            {
                return findInfo.Pkey;
            }
            else if (findInfo_default != null && !string.IsNullOrEmpty(findInfo_default.Pkey))
            {
                return findInfo_default.Pkey;
            }

            return string.Empty;
        }
    }

    public string tableVersion
    {
        get { return TableVersion; }
        set { TableVersion = value; }
    }

    public bool IsAllowGuestLogin
    {
        get
        {
            VersionInfo findInfo_default = GetVersionInfo(DefaultVersionString);
            VersionInfo findInfo = GetVersionInfo("1.0.0");

            if (findInfo != null)
            {
                return findInfo.AllowGuestLogin;
            }
            else if (findInfo_default != null)
            {
                return findInfo_default.AllowGuestLogin;
            }

            return false;
        }
    }

    public bool canSkip
    {
        get { return CanSkip; }
    }

    public string secretKey
    {
        get { return text.ToString(); }
    }
    #endregion

    public override void Init()
    {
        if (GameObject.Find("TitleController") != null && GameObject.Find("TitleController").GetComponent<TitleController>() != null)
        {
            PatchUrl = "selrovia.example:8080/Ver/Version.txt";
        }

        bool bIsTest = true;
        if (bIsTest)
        {
            VersionURL = "http://selrovia.example:8080/Ver/Version.txt";
        }
        else
        {
            VersionURL = "http://selrovia.example:8080/Ver/Version.txt";
        }
        SetBundleVersion();
    }

    protected override void Awake()
    {
        if (instance == null)
        {
            instance = gameObject.GetComponent<VersionChecker>();
            DontDestroyOnLoad(gameObject);
        }
        else if (instance != this)
        {
            Debug.LogWarning("A singleton already exists! Destroying new one.");
            Destroy(this);
        }
    }

    public void SetBundleVersion()
    {
        BundleVersion = "1.0.0";
        BundleIdentifier = "com.selrovia.silence";
    }

    void Start()
	{
	}

	public void StartChecker(UnityEngine.GameObject InTarget, string strCompletedMethod)
	{
		SendTarget = InTarget;
		MethodName = strCompletedMethod;

		text.Length = 0;

        valid_34566();
        valid_32894();

        StartCoroutine(valid_29345());
    }

	public void RefreshValid(ResultDelegate dele)
	{
		text.Length = 0;

		valid_34566();
		valid_32894();

        StartCoroutine(valid_29345(dele));
    }

    public VersionInfo GetVersionInfo(string strVersion = null)
    {
        string searchVer = null;
        if (string.IsNullOrEmpty(strVersion))
        {
            searchVer = "1.0.0";
        }
        else
        {
            searchVer = strVersion;
        }

        VersionInfo result = null;
        if (dicVersions.TryGetValue(searchVer, out result))
        {
        }
        return result;
    }

    IEnumerator DownloadVersion()
	{
        dicVersions.Clear();

        bool bConnected = true;

        while (!Caching.ready)
        {
            yield return null;
        }

        string url = VersionURL + "?t=" + Utility.Math.ConvertToTimestamp(System.DateTime.Now);

        Debug.Log(url);

        using (WWW www = new WWW(url))
		{
			yield return www;

			if (www.error != null)
			{
                Debug.Log(www.error);
                yield return null;
                bConnected = false;
			}
			else
			{
                GetData (Utility.AES.AESDecrypt128(www.text));
			}

			www.Dispose ();
		}

        if (bConnected)
        {
            CheckVersion();
        }
        else
        {
            Singleton_PrefabUI<WaitIndicator>.instance.CloseWindow(true);
            StartCoroutine("DownloadVersion");
        }
    }

    void MessageBoxCallback_BundleVersion(bool bResult)
    {
        Application.OpenURL(appURL);
        Application.Quit();
    }

    void MessageBoxCallback_ServerStatus(bool bResult)
    {
        Application.Quit();
    }
    
    void CheckVersion()
    {
        BundleVersion = "1.0.0";

		WebProtocol.url2 = serverURL;

		SendTarget.SendMessage(MethodName);
    }

    void GetData(string str)
    {
        str = str.Remove(0, 10);

        JsonData versions = JsonMapper.ToObject(str);
        JsonData PatchList = versions["PatchList"];

        for (int i = 0; i < PatchList.Count; i++)
        {
            JsonData data = PatchList[i];

            string Ver = data["Version"].ToString();
            string TargetBundle = data["PackageName"].ToString();

            if (Ver != DefaultVersionString && !string.IsNullOrEmpty(TargetBundle) && TargetBundle != BundleIdentifier)
            {
                continue;
            }

            VersionInfo info = new VersionInfo();
            info.PackageName = data["PackageName"].ToString();
            info.Version = data["Version"].ToString();
            info.AppURL = data["AppURL"].ToString();
            info.PatchURL = data["PatchURL"].ToString();
            info.ServerURL = data["ServerURL"].ToString();
            info.ChatServerURL = data["ChatServerURL"].ToString();
            info.ServerStatus = data["ServerStatus"].ToString();
            info.Message = data["Message"].ToString();
            info.AllowGuestLogin = (data["AllowGuestLogin"].ToString() == "1") ? true : false;
            info.CSURL = data["CSURL"].ToString();
            info.IntroURL = data["IntroURL"].ToString();
            info.Pkey = data["PacketKey"].ToString();
            info.SecretKey1 = data["SecretKey1"].ToString();
            info.SecretKey2 = data["SecretKey2"].ToString();

            dicVersions.Add(info.Version, info);
        }

        VersionInfo findInfo = GetVersionInfo();
        if (findInfo != null)
        {
            Version = findInfo.Version;
        }
        else
        {
            Version = string.Empty;
        }

        PatchUrl = patchURL;

        var netInfo = GetNetInfo();

        BundleVersion = "1.0.0";

        CanSkip = string.IsNullOrEmpty(appURL) ? true : false;
        MatchFile = true;

        text.Length = 0;
    }

    string GetNetInfo()
    {
        string name = string.Empty;
#if UNITY_ANDROID && !UNITY_EDITOR
            AndroidJavaClass klass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject activity = klass.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaObject cm = activity.Call<AndroidJavaObject>("getSystemService", "connectivity");
            AndroidJavaObject wm = activity.Call<AndroidJavaObject>("getSystemService", "wifi");

            AndroidJavaObject info = cm.Call<AndroidJavaObject>("getActiveNetworkInfo");

            int network_type = info.Call<int>("getType");
            if (network_type == 1)
            {
                AndroidJavaObject wifiObj = wm.Call<AndroidJavaObject>("getConnectionInfo");
                name = wifiObj.Call<string>("getSSID");
                name = name.Replace("\"", string.Empty);
            }

            Debug.Log("GetNetInfo : " + name);
#endif
        return name;
    }
    
    void valid_34566()
    {
#if UNITY_ANDROID && !UNITY_EDITOR
        AndroidJavaClass klass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activity = klass.GetStatic<AndroidJavaObject>("currentActivity");

        AndroidJavaObject packageManager = activity.Call<AndroidJavaObject>("getPackageManager");
        string packageName = activity.Call<string>("getPackageName");

        AndroidJavaObject packageInfo = packageManager.Call<AndroidJavaObject>("getPackageInfo", packageName, 0x00000040);
        AndroidJavaObject[] signatures = packageInfo.Get<AndroidJavaObject[]>("signatures");
        for (int i = 0; i < signatures.Length; i++)
        {
            string subtext = signatures[i].Call<string>("toCharsString");
            string subHash = signatures[i].Call<int>("hashCode").ToString("X");
            text.Append(subtext);
            text.Append(subHash);
        }
#endif
    }

    IEnumerator valid_29345(ResultDelegate dele = null)
    {
#if UNITY_ANDROID && !UNITY_EDITOR
		string urlScheme = "jar:file://";
		string apkPath = Application.dataPath;
		string separator = "!/";
		string separator1 = "/";
		string entry = "classes.dex";
		string url = urlScheme + apkPath + separator + entry;
		WWW www = new WWW(url);
		yield return www;

		MD5 md5 = new MD5CryptoServiceProvider();
		byte[] hash = md5.ComputeHash(www.bytes);

		StringBuilder sb = new StringBuilder();
		for (int i = 0; i < hash.Length; i++)
		{
			sb.Append(hash[i].ToString("x2"));
		}
		text.Append(sb.ToString());

		entry = "assets";
		entry += separator1;
        entry += "bin";
        entry += separator1;
		entry += "Data";
		entry += separator1;
		entry += "Managed";
		entry += separator1;
		entry += "Assembly-CSharp.dll";
		url = urlScheme + apkPath + separator + entry;
		www = new WWW(url);
		yield return www;

		hash = md5.ComputeHash(www.bytes);
		sb.Length = 0;
		for (int i = 0; i < hash.Length; i++)
		{
			sb.Append(hash[i].ToString("x2"));
		}
		text.Append(sb.ToString());

        SHA1 sha1 = new SHA1CryptoServiceProvider();
        hash = sha1.ComputeHash(Encoding.UTF8.GetBytes(text.ToString()));
        text.Length = 0;
        for (int i = 0; i < hash.Length; i++)
        {
            text.Append(hash[i].ToString("x2"));
        }
#endif
        yield return null;

        if (dele != null)
        {
            dele(true);
        }
        else
        {
            StartCoroutine("DownloadVersion");
        }
    }

    void valid_32894()
    {
    }
}
