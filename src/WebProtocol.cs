/*
 * Base MonoBehaviour for client-server request objects. A subclass calls Request, which refuses a
 * second call while one is in flight, resets per-request state and stores the success and failure
 * callbacks, then starts one of the coroutine senders. The senders send with WWW and hand
 * (isError, text) to a result delegate; the packet_handler sender encrypts the parameters and
 * decrypts the reply in slices across frames. Subclasses parse the reply in Ack, which sets
 * ErrorCode, then Succeed leads to Completed, which picks a callback, disables the component and
 * clears bIsRequesting. Server pieces, token and the StringBuilder are statics shared by every
 * instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;
using System.Text;
using System.Net;

public class WebProtocol : MonoBehaviour
{
    /// <summary>
    /// Text and local time stamp of the latest packet_handler reply, and the time the latest
    /// Request began; written by httpPost(List) and Request.
    /// </summary>
    public static string LastestResultTextTime;
    public static string LastestResultText;
    public static string LastestProtocolTime;


    /// <summary>
    /// Joined in order to form the base address for packet_handler.php and dump.php; while url2 and
    /// url3 are empty that base is only the scheme followed by a slash.
    /// </summary>
    public    const string url1 = "http://";
    public static string url2      = string.Empty;
    public static string url3      = string.Empty;
    public static string url4      = "/";

    /// <summary>
    /// ServerIndex and DBIndex go into every encrypted packet as server_index and db_index;
    /// WebProtocol_ExistID overwrites DBIndex from its reply.
    /// </summary>
    public static int ServerIndex = 1;
    public static string ServerName = string.Empty;
    public static int DBIndex = 1;

    /// <summary>
    /// Base address joined to a script name by WebProtocol_Login.
    /// </summary>
    protected static string host = "http://game-server.example:8080/";
    protected static string version = "v3";

    /// <summary>
    /// Values read by Headers(); accessToken is also written into every encrypted packet and
    /// MakeUrl query, and the AccountAuth login reply replaces it.
    /// </summary>
    protected static string appKey = "YOUR_APP_KEY";
    protected static string uuid = string.Empty;
    protected static string accessToken = string.Empty;

    protected const string httpHeaderAppKey = "X-APP-KEY";
    protected const string httpHeaderUuid = "X-AUTH-UUID";
    protected const string httpHeaderToken = "X-AUTH-TOKEN";

    /// <summary>
    /// Immutable key/value pair used both for query strings and for members of the encrypted JSON
    /// body.
    /// </summary>
    public struct Parameter
    {
        private string Key;
        private string Value;

        public Parameter(string InKey, string InValue)
        {
            Key = InKey;
            Value = InValue;
        }

        public string key { get { return Key; } }
        public string value { get { return Value; } }
    }

    public static WebProtocol LastestProtocol = null;


    /// <summary>
    /// Local codes set on this side instead of read from a reply; GetLocalErrorCode chooses between
    /// the first two for transport errors.
    /// </summary>
    public const int ErrorCode_CannotConnect    = -1001; // Connect Failed
    public const int ErrorCode_ServerException  = -1002; // Server Exception
    public const int ErrorCode_HandledException = -1003; // Expected Exception

    private const float TimeOut = 10f;

    /// <summary>
    /// Shared by MakeEncyptedData, MakeUrl and the packet_handler and dump senders; each clears it
    /// with Length = 0 first and copies it out with ToString before any other user refills it.
    /// </summary>
    protected static StringBuilder stringBuilder = new StringBuilder();

    /// <summary>
    /// Set by the Ack methods and passed to whichever callback Completed calls; 0 means success.
    /// </summary>
    protected int ErrorCode              = 0;

    /// <summary>
    /// Parsed reply set in Ack through GetResultToJsonData and cleared by Reset.
    /// </summary>
    protected JSONNode JsonData_Ack = null;

    /// <summary>
    /// Makes Request return false while a request is pending; cleared by Completed and
    /// RetryRequest, and by Failed only for ErrorCode_HandledException.
    /// </summary>
    public bool bIsRequesting = false;
    /// <summary>
    /// True only while the Request call made by RetryRequest runs.
    /// </summary>
    protected bool bIsRetry = false;

    public OnResponseDelegate OnSucceedCallback;
    public OnResponseDelegate OnFailedCallback;

    protected float    fWaitingIndicatorDelayTime = 0.5f;

    public static void SetAppKey(string InAppKey)
    {
        appKey = InAppKey;
    }

    public static void SetUuid(string InUuid)
    {
        uuid = InUuid;
    }

    /// <summary>
    /// The token is sent as the X-AUTH-TOKEN header only when non-empty.
    /// </summary>
    public static void SetAccessToken(string InAccessToken)
    {
        accessToken = InAccessToken;
    }

    /// <summary>
    /// Parses the reply and returns its result field. An object with no members returns
    /// ErrorCode_ServerException, and any exception during parsing, including a null node, is
    /// rethrown as JSONParseException carrying the raw text. Example: {"result":1041} returns 1041
    /// with jData holding the object.
    /// </summary>
    public static int GetResultToJsonData(string result, out JSONNode jData,bool bUseCryoto = true)
    {
        Debug.Log("Result : " + result);
        int iResult = 0;
        jData = null;
        Debug.Log(result);
        try
        {
            jData = JSON.Parse(result);
            // An empty object such as {} counts as a server failure instead of result 0.
            if (jData.Count == 0)
            {
                return ErrorCode_ServerException;
            }
            iResult = jData["result"].AsInt;

        }
        catch (Exception e)
        {
            Debug.LogError(e);
            throw new JSONParseException(result);
        }

        return iResult;
    }

    /// <summary>
    /// Writes a JSON object with token, user_seq, db_index and server_index first, then each
    /// parameter as a string member in list order, and returns the encrypted text that
    /// httpPost(List) posts as the params field. Text values go through EscapeJsonString and the
    /// two indexes are quoted as well. Example: one parameter (for_type, 1) gives the four fixed
    /// members, each ending in a comma, then "for_type":"1" and the closing brace.
    /// </summary>
    public static string MakeEncyptedData(List<Parameter> parameters)
    {
        stringBuilder.Length = 0;

        stringBuilder.Append("{\n");
        stringBuilder.AppendFormat("\"token\":\"{0}\",\n", EscapeJsonString(accessToken));
        stringBuilder.AppendFormat("\"user_seq\":\"{0}\",\n", EscapeJsonString(Singleton<AccountInfo>.Instance.Account.UID));
        stringBuilder.AppendFormat("\"db_index\":\"{0}\",\n", DBIndex);
        stringBuilder.AppendFormat("\"server_index\":\"{0}\",\n", ServerIndex);

        for (int iCount = 0; iCount < parameters.Count; iCount++)
        {
            stringBuilder.AppendFormat("\"{0}\":\"{1}\"", EscapeJsonString(parameters[iCount].key), EscapeJsonString(parameters[iCount].value));

            // The fixed members already end in commas, so a comma is added after every parameter
            // but the last.
            if (iCount != parameters.Count - 1)
            {
                stringBuilder.Append(",");
            }
            stringBuilder.Append("\n");
        }
        stringBuilder.Append("}\n");

        Debug.Log("MakeEncyptedData : " + parameters.Count + " parameters");
        return Utility.PacketCryptoServiceProvider.Encrypt(stringBuilder.ToString());
    }

    private static string EscapeJsonString(string text)
    {
        if (string.IsNullOrEmpty(text))
            return string.Empty;

        StringBuilder escaped = new StringBuilder(text.Length);
        foreach (char c in text)
        {
            switch (c)
            {
                case '"': escaped.Append("\\\""); break;
                case '\\': escaped.Append("\\\\"); break;
                case '\n': escaped.Append("\\n"); break;
                case '\r': escaped.Append("\\r"); break;
                case '\t': escaped.Append("\\t"); break;
                case '\b': escaped.Append("\\b"); break;
                case '\f': escaped.Append("\\f"); break;
                default:
                    if (c < ' ')
                        escaped.AppendFormat("\\u{0:x4}", (int)c);
                    else
                        escaped.Append(c);
                    break;
            }
        }
        return escaped.ToString();
    }

    /// <summary>
    /// Builds a GET address for packet_handler.php: parameters in list order with URL-encoded
    /// values and unencoded keys, then packet_type and the token as stored. Example: parameters
    /// [(a, "x y")] and type 5 give packet_handler.php?a=x+y&amp;packet_type=5&amp;token=...
    /// </summary>
    public static string MakeUrl(string Type, List<Parameter> parameters)
    {
        stringBuilder.Length = 0;
        stringBuilder.Append(url1);
        stringBuilder.Append(url2);
        stringBuilder.Append(url3);
        stringBuilder.Append(url4);
        stringBuilder.Append("packet_handler.php");
        if (parameters.Count > 0)
        {
            stringBuilder.Append("?");
            for (int iCount = 0; iCount < parameters.Count; iCount++)
            {
                stringBuilder.Append(parameters[iCount].key);
                stringBuilder.Append("=");
                stringBuilder.Append(WebUtility.UrlEncode(parameters[iCount].value));
                if (iCount < parameters.Count - 1)
                {
                    stringBuilder.Append("&");
                }
            }
        }
        // With no parameters packet_type opens the query with ?, otherwise it follows the last
        // parameter with &.
        stringBuilder.AppendFormat("{0}packet_type={1}", parameters.Count > 0 ? "&" : "?", Type);
        stringBuilder.AppendFormat("&token={0}", accessToken);

        return stringBuilder.ToString();
    }

    public virtual int errorCode { get { return this.ErrorCode; } }

    /// <summary>
    /// Clears the previous exchange's parsed reply; Request calls it before storing new callbacks,
    /// and the overrides call this first and then clear their own state.
    /// </summary>
    protected virtual void Reset()
    {
		if (JsonData_Ack != null)
        {
            JsonData_Ack = null;
        }
    }

    /// <summary>
    /// Message-box callback that ignores its argument, wipes plain and encrypted preferences, saves
    /// the wiped state, clears the asset cache and reloads build scene 0.
    /// </summary>
    private void MessageBoxDelegate_OnFailedDeleteSave(bool bResult)
    {
		PlayerPrefs.DeleteAll();
		EncryptedPlayerPrefs.DeleteAll();

		PlayerPrefs.Save();
		EncryptedPlayerPrefs.Save();

		Caching.ClearCache();

		UnityEngine.SceneManagement.SceneManager.LoadScene(0);
    }

    /// <summary>
    /// Reloads build scene 0 whatever the answer was.
    /// </summary>
    private void MessageBoxDelegate_OnFailed(bool bResult)
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene(0);
    }

    /// <summary>
    /// Sends again with the callbacks already stored; bIsRequesting is cleared first because
    /// Request returns false while it is set.
    /// </summary>
    protected virtual void RetryRequest(bool bResult)
    {
        bIsRequesting = false;
        bIsRetry = true;
        Request(OnSucceedCallback, OnFailedCallback);
        bIsRetry = false;
	}

    /// <summary>
    /// Logs the failure. Only ErrorCode_HandledException releases the in-flight flag here; other
    /// codes leave it set until Completed runs.
    /// </summary>
    protected virtual void Failed(string result)
    {
        Debug.LogWarning("<ProtocolLog> -Ack- Error( true )\n" + result);

        if (ErrorCode == ErrorCode_HandledException)
        {
            bIsRequesting = false;
        }
    }

    /// <summary>
    /// Returns early when gameObject compares equal to null, which for a UnityEngine.Object also
    /// holds once it is destroyed.
    /// </summary>
    protected virtual void Succeed(string result)
    {
        if (gameObject == null)
            return;

        Completed(false, result);
    }

    protected virtual void Completed(bool bError, string result)
    {
        Debug.Log("<ProtocolLog> " + this.ToString() + " -Ack- Error(" + bError + ")\n" + result);

        if (result == "\uFEFFtrue" || result == "True")
        {
            if (OnSucceedCallback != null)
            {
                Debug.Log(OnSucceedCallback.ToString());
                OnSucceedCallback(ErrorCode);
            }
        }
        else
        {
            if (OnFailedCallback != null)
            {
                OnFailedCallback(ErrorCode);
            }
        }
        // A callback may destroy this object; Unity's null comparison then holds and the component
        // is left alone.
        if (this == null)
            return;
        this.enabled = false;
        bIsRequesting = false;
    }

    /// <summary>
    /// A transport error text that mentions packet_handler.php counts as ErrorCode_ServerException;
    /// any other text, including null or empty, as ErrorCode_CannotConnect.
    /// </summary>
    protected virtual int GetLocalErrorCode(string result)
    {
        if (!string.IsNullOrEmpty(result) && result.Contains("packet_handler.php"))
            return ErrorCode_ServerException;

        return ErrorCode_CannotConnect;
    }

    /// <summary>
    /// Default reply check: a transport error sets ErrorCode from GetLocalErrorCode, calls Failed
    /// and returns that code; an exact "false" calls Failed with the current ErrorCode text and
    /// returns -1 without changing ErrorCode; anything else returns 0.
    /// </summary>
    protected virtual int Ack(bool bError, string result)
    {
        Debug.Log("Ack (" + this.ToString() + ")  result = " + result);

        if (bError)
        {
            ErrorCode = GetLocalErrorCode(result);
            Failed(result);
            return ErrorCode;
        }

        if (result.Equals("false"))
        {
            Failed(ErrorCode.ToString());
            return -1;
        }

        return 0;
    }

    /// <summary>
    /// Returns false with no side effects when a request is pending. Otherwise records this
    /// instance and the time as latest, sets the in-flight flag, re-enables the component that
    /// Completed disabled, calls Reset and stores the callbacks. Nothing is sent here; overrides
    /// call this first and start their coroutine only when it returns true.
    /// </summary>
    public virtual bool Request(OnResponseDelegate InOnSucceed = null, OnResponseDelegate InOnFailed = null)
    {
        if (bIsRequesting)
            return false;
        LastestProtocol = this;
        LastestProtocolTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
		bIsRequesting = true;

        if (!this.enabled)
        {
            this.enabled = true;
        }

        Reset();

        OnSucceedCallback = InOnSucceed;
        OnFailedCallback = InOnFailed;

        return true;
    }

    /// <summary>
    /// Builds a fresh dictionary per call, so a sender that adds Content-Type does not affect later
    /// calls.
    /// </summary>
    protected Dictionary<string, string> Headers()
    {
        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers.Add(httpHeaderAppKey, appKey);
        headers.Add(httpHeaderUuid, uuid);

        if (accessToken.Length > 0)
        {
            headers.Add(httpHeaderToken, accessToken);
        }

        return headers;
    }

    /// <summary>
    /// Posts UTF-8 JSON and adds Content-Type to the caller's dictionary, so passing a dictionary
    /// that already has that key makes Add throw.
    /// </summary>
    protected IEnumerator httpPost(string url, Dictionary<string, string> headers, string strJson, OnResultDelegate result)
    {
        byte[] body = Encoding.UTF8.GetBytes(strJson);
        headers.Add("Content-Type", "application/json");

        using (WWW www = new WWW(url, body, headers))
        {
            // Yields one frame at a time until the download finishes or reports an error, then
            // reports (true, error text) or (false, body); the other WWW senders below follow the
            // same pattern.
            while (!www.isDone && string.IsNullOrEmpty(www.error))
            {
                yield return null;
            }

            yield return www;

            result(www.error != null, www.error == null ? www.text : www.error);
        }
    }

    /// <summary>
    /// Decrypts a whole text in one call, unlike the sliced decrypt used for packet_handler
    /// replies.
    /// </summary>
    public static string DecryptData(string data)
    {
        return Utility.PacketCryptoServiceProvider.Decrypt(data);
    }

    /// <summary>
    /// Posts strBody as the dumpdata form field to dump.php under the url1..url4 base and reports
    /// (isError, error or body).
    /// </summary>
    protected IEnumerator httpPostDump(string strBody, OnResultDelegate result)
    {
        WWWForm Form = new WWWForm();
        Hashtable htHeaders = new Hashtable();
        htHeaders.Add("Content-Type", "text/plain");

        stringBuilder.Length = 0;
        stringBuilder.Append(url1);
        stringBuilder.Append(url2);
        stringBuilder.Append(url3);
        stringBuilder.Append(url4);
        stringBuilder.Append("dump.php");
        string url = stringBuilder.ToString();
        
        Form.AddField("dumpdata", strBody);

        using (WWW www = new WWW(url, Form))
        {
            yield return www;

            result(www.error != null, www.error == null ? www.text : www.error);
        }
    }

    /// <summary>
    /// Sends one packet_handler exchange: MakeEncyptedData encrypts the parameters into the params
    /// form field, and the reply is a JSON object whose params member is Base64 text of encrypted
    /// bytes. Those bytes are decrypted in 500-byte slices, one per frame, into a byte list that is
    /// read as UTF-8 and reported with no error. A transport error, an empty body and an empty JSON
    /// object are each reported as errors.
    /// </summary>
    protected IEnumerator httpPost(List<Parameter> parameters, OnResultDelegate result)
    {
        WWWForm Form = new WWWForm();
        Hashtable htHeaders = new Hashtable();
        htHeaders.Add("Content-Type", "text/plain");

        stringBuilder.Length = 0;
        stringBuilder.Append(url1);
        stringBuilder.Append(url2);
        stringBuilder.Append(url3);
        stringBuilder.Append(url4);
        stringBuilder.Append("packet_handler.php");
        // The address is copied out before MakeEncyptedData, which clears and refills this same
        // shared builder.
        string url = stringBuilder.ToString();
        Debug.Log(url);
        Form.AddField("params", MakeEncyptedData(parameters));

        using (WWW www = new WWW(url, Form))
        {
            yield return www;

            if (!string.IsNullOrEmpty(www.error))
            {
                result(true, www.error);
            }
            else
            {
                string resultText = www.text;

                if (string.IsNullOrEmpty(resultText))
                {
                    result(true, "Empty text");
                }
                else
                {
                    JSONNode jData = null;

                    // Raw text and time are stored before parsing, so they are set even when
                    // JSON.Parse throws.
                    LastestResultText = resultText;
                    LastestResultTextTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    jData = JSON.Parse(resultText);
                    if (jData.Count == 0)
                    {
                        result(true, www.error);
                    }
                    else
                    {
                        resultText = jData["params"].Value;

                        byte[] decodedBytes = Convert.FromBase64String(resultText);

                        List<byte> listByte = new List<byte>();

                        // Decrypt gets start and end offsets 500 apart and appends to listByte;
                        // the loop goes on while it returns false. Example: false for 0-500 and
                        // 500-1000, then true for 1000-1500, makes three calls with a frame
                        // yielded after each of the first two.
                        int iStart = 0;
                        int iEnd = 0;
                        int iBlockNum = 500;

                        iEnd = iStart + iBlockNum;
                        while (!Utility.PacketCryptoServiceProvider.Decrypt(decodedBytes,iStart, iEnd, ref listByte))
                        {
                            iStart = iEnd;
                            iEnd = iStart + iBlockNum;
                            yield return null;
                        }

                        resultText = System.Text.Encoding.UTF8.GetString(listByte.ToArray());

                        Debug.Log("Packet Decrypt : " + resultText);

                        result(false, resultText);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Posts the key/value pairs as form data with the given headers.
    /// </summary>
    protected IEnumerator httpPost(string url, Dictionary<string, string> headers, Dictionary<string, string> post, OnResultDelegate result)
    {
        WWWForm form = new WWWForm();

        foreach (KeyValuePair<string, string> post_arg in post)
        {
            form.AddField(post_arg.Key, post_arg.Value);
        }

        using (WWW www = new WWW(url, form.data, headers))
        {
            while (!www.isDone && string.IsNullOrEmpty(www.error))
            {
                yield return null;
            }

            yield return www;

            result(www.error != null, www.error == null ? www.text : www.error);
        }
    }

    /// <summary>
    /// Puts everything in the query string, not in HTTP headers: the headers pairs first, then one
    /// key= entry per value, all values URL-encoded and joined by &amp;, with ? added only when the
    /// query is non-empty. Example: headers {UID: "a b"} and values [x] give url?UID=a+b&amp;key=x.
    /// </summary>
    protected IEnumerator httpGet(string url, Dictionary<string, string> headers, List<string> values, OnResultDelegate result)
    {
        string queryString = string.Empty;

        foreach (KeyValuePair<string, string> header in headers)
        {
            if (queryString.Length > 0)
            {
                queryString += "&";
            }

            queryString += header.Key + "=" + WebUtility.UrlEncode(header.Value);
        }

        for (int i = 0; i < values.Count; ++i)
        {
            if (queryString.Length > 0)
            {
                queryString += "&";
            }

            queryString += "key=" + WebUtility.UrlEncode(values[i]);
        }

        string newUrl = url;

        if (queryString.Length > 0)
        {
            newUrl = url + "?" + queryString;
        }

        using (WWW www = new WWW(newUrl))
        {
            while (!www.isDone && string.IsNullOrEmpty(www.error))
            {
                yield return null;
            }

            yield return www;

            result(www.error != null, www.error == null ? www.text : www.error);
        }
    }

    /// <summary>
    /// Plain GET of url with no query added; WebProtocol_Login uses it.
    /// </summary>
    protected IEnumerator httpGet(string url, OnResultDelegate result)
    {
        string newUrl = url;

        Debug.LogError(newUrl);

        using (WWW www = new WWW(newUrl))
        {
            while (!www.isDone && string.IsNullOrEmpty(www.error))
            {
                yield return null;
            }

            yield return www;

            result(www.error != null, www.error == null ? www.text : www.error);
        }
    }

    /// <summary>
    /// Same query building as the list overload, except each parameter adds its own key instead of
    /// key=; header pairs still come first.
    /// </summary>
    protected IEnumerator httpGet(string url, Dictionary<string, string> headers, Dictionary<string, string> parameters, OnResultDelegate result)
    {
        string queryString = string.Empty;

        foreach (KeyValuePair<string, string> header in headers)
        {
            if (queryString.Length > 0)
            {
                queryString += "&";
            }

            queryString += header.Key + "=" + WebUtility.UrlEncode(header.Value);
        }

        foreach (KeyValuePair<string, string> parameter in parameters)
        {
            if (queryString.Length > 0)
            {
                queryString += "&";
            }

            queryString += parameter.Key + "=" + WebUtility.UrlEncode(parameter.Value);
        }

        string newUrl = url;

        if (queryString.Length > 0)
        {
            newUrl = url + "?" + queryString;
        }

        using (WWW www = new WWW(newUrl))
        {
            while (!www.isDone && string.IsNullOrEmpty(www.error))
            {
                yield return null;
            }

            yield return www;

            result(www.error != null, www.error == null ? www.text : www.error);
        }
    }

    protected void RequestPacketHandler(string Type, string Token)
    {
    }
}
