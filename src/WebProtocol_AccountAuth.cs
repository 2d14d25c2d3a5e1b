/*
 * Runs the account login step. Request passes the base re-entry check and hands ResultValid as the
 * callback to VersionChecker.RefreshValid; ResultValid posts a packet_handler packet with device,
 * nickname and version fields. Ack maps the server result to a FailedReason and ErrorCode, then
 * Ack_ReqLogin copies user id, server time, token and flags into shared state and works out any
 * blacklist. Reset clears AccountInfo at the start of every request.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

public class WebProtocol_AccountAuth : WebProtocol
{
    public enum FailedReason
    {
        None,
        InvaildNickName,
        ExistNickName,
        Error,
        ShortNickName,
        UseSpecialCharacter,
        UsableNickName
    }

    public enum eBlackListType
    {
        None,

        ForTime,
        ForLife,
    }

    private string NickName = string.Empty;
    private string UniqueID;
    private string ForType;
    private string Url = string.Empty;
    private FailedReason Reason;
    private int AccountValidType;
    /// <summary>
    /// Filled from black_time in the login reply; Reset does not touch them, so values from an
    /// earlier request stay until overwritten.
    /// </summary>
    private eBlackListType BlackListType;
    private DateTime OutPrisonTime;

    public string uniqueID
    {
        set
        {
            UniqueID = value;
        }
    }

    public string forType
    {
        set
        {
            ForType = value;
        }
    }

    public string nickName
    {
        set
        {
            NickName = value;
        }
    }

    public string url
    {
        set
        {
            Url = value;
        }
    }

    public FailedReason reason
    {
        get
        {
            return Reason;
        }
    }

    public int accountValidType { get { return AccountValidType; } }

    public eBlackListType blackListType { get { return BlackListType; } }
    public DateTime outPrisonTime { get { return OutPrisonTime; } }

    /// <summary>
    /// Reason starts as Error so a request that never reaches a mapped reply reads as Error, and
    /// shared account data is cleared before the new login.
    /// </summary>
    protected override void Reset()
    {
        base.Reset();

        Reason = FailedReason.Error;

        Singleton<AccountInfo>.Instance.Clear();
    }

    protected override void Completed(bool bError, string result)
    {
        base.Completed(bError, result);
    }

    /// <summary>
    /// 0 saves nickname and unique id to encrypted preferences and means success; 716 and 997 mean
    /// an invalid nickname and 1041 an existing one; any other code calls Failed and is returned as
    /// is. For the nickname cases ErrorCode then becomes 0, so Ack_ReqLogin carries on as for
    /// success and callers tell them apart by reason. Example: 1041 gives ExistNickName with
    /// ErrorCode 0.
    /// </summary>
    protected override int Ack(bool bError, string result)
    {
        Debug.Log("Ack (" + this.ToString() + ")  result = " + result);
        if (bError)
        {
            ErrorCode = GetLocalErrorCode(result);
            Failed(result);
            return ErrorCode;
        }

        ErrorCode = GetResultToJsonData(result, out JsonData_Ack);
        switch (ErrorCode)
        {
            case 0:
                {
                    EncryptedPlayerPrefs.SetString("UserNickName", NickName);
                    EncryptedPlayerPrefs.SetString("UniqueIdentifier", UniqueID);
                    EncryptedPlayerPrefs.Save();
                    Reason = FailedReason.None;
                    break;
                }
            case 716:
            case 997:
                Reason = FailedReason.InvaildNickName;
                break;
            case 1041:
                Reason = FailedReason.ExistNickName;
                break;
            default:
                Reason = FailedReason.Error;
                break;
        }

        if (Reason ==  FailedReason.Error)
        {
            Failed(ErrorCode.ToString());
            return ErrorCode;
        }

        if (ErrorCode != 0)
        {
            ErrorCode = 0;
        }
        return ErrorCode;
    }
    /// <summary>
    /// Posts the login packet when the version check calls back, with packet_type 41 inside the
    /// encrypted body; bResult is not read, and the reply goes to Ack_ReqLogin.
    /// </summary>
    private void ResultValid(bool bResult)
    {
        Debug.LogError("ResultValid");
        List<Parameter> parameters = new List<Parameter>();
        
        parameters.Add(new Parameter("mac_addr", UniqueID));
        parameters.Add(new Parameter("nickname", NickName));
        parameters.Add(new Parameter("for_type", ForType));
        parameters.Add(new Parameter("url", Url));
        parameters.Add(new Parameter("client_token", AccountInfo.PushToken));
        parameters.Add(new Parameter("os", Utility.AES.AESDecrypt128("uTMKTMuFqnNahcFJ8IRRug==")));
        parameters.Add(new Parameter("deviceid", SystemInfo.deviceUniqueIdentifier));
        parameters.Add(new Parameter("workout", "1"));
        parameters.Add(new Parameter("tablever", "1"));
        parameters.Add(new Parameter("packet_type", "41"));
        parameters.Add(new Parameter("package_name", "com.selrovia.silence"));
        parameters.Add(new Parameter("version", "1.0.0"));
        parameters.Add(new Parameter("secret_key", Singleton<VersionChecker>.Instance.secretKey));

        StartCoroutine(httpPost(parameters, Ack_ReqLogin));
    }

    /// <summary>
    /// Returns false and sends nothing when the base refuses; otherwise the packet goes out later
    /// from ResultValid.
    /// </summary>
    public override bool Request(OnResponseDelegate InOnSucceed = null, OnResponseDelegate InOnFailed = null)
    {
        if (!base.Request(InOnSucceed, InOnFailed))
        {
            return false;
        }

        Singleton<VersionChecker>.Instance.RefreshValid( ResultValid );

        return true;
    }

    private void Ack_ReqLogin(bool bError, string result)
    {
        // A nonzero code still goes through Succeed, so Completed runs and clears the in-flight
        // flag.
        Ack(bError, result);

        if (ErrorCode != 0)
        {
            Succeed(result);
            return;
        }
        Singleton<AccountInfo>.Instance.Account.UID = JsonData_Ack["user_seq"].Value;

        Singleton<AccountInfo>.Instance.SetServerTime(JsonData_Ack["time"].Value);

        // Replaces the static token, so later headers, MakeUrl queries and encrypted packets carry
        // it.
        accessToken = JsonData_Ack["token"].Value;

        AccountValidType = JsonData_Ack["delete_type"].AsInt;

        Utility.Game.UseMentee = JsonData_Ack["use_mentee"].AsInt > 0;
        string strBlackTime = JsonData_Ack["black_time"].Value;
        // black_time counts only when it parses and lies after the server time; a year of 9999 or
        // later means a permanent block, any earlier future time a timed one. Example: black_time
        // one hour after server time gives ForTime.
        if (DateTime.TryParse(strBlackTime, out OutPrisonTime))
        {
            TimeSpan tsOutTime = new TimeSpan();

            tsOutTime = OutPrisonTime.Subtract(Singleton<AccountInfo>.Instance.serverTime);
            if (tsOutTime.TotalSeconds > 0)
            {
                if (OutPrisonTime.Year >= 9999)
                {
                    BlackListType = eBlackListType.ForLife;
                }
                else
                {
                    BlackListType = eBlackListType.ForTime;
                }
            }
        }
        string strDeviceBlock = JsonData_Ack["device_block"].Value;
        string strTagName = JsonData_Ack["tag_name"].Value;
        string strNamespace = JsonData_Ack["namespace"].Value;
        string strName = JsonData_Ack["name"].Value;
        string strConnectionString = JsonData_Ack["connection_string"].Value;
        // A device_block of 1 turns a successful login into code 888888 and ends through Failed
        // instead of Succeed.
        if (!string.IsNullOrEmpty(strDeviceBlock) && strDeviceBlock == "1")
        {
            ErrorCode = 888888;
            Failed("dd");
            return;
        }

        Succeed(result);
    }
}
