/*
 * Asks the server whether an account exists for a unique id and which game servers it is on.
 * Request sends a packet_handler packet whose type depends on the launch country; Ack maps the
 * result to MacState and a normalized ErrorCode; on code 0 Ack_ReqLogin stores user id and DB
 * index and fills serverList. Reset empties MacState and serverList before each request, and
 * Completed sets the member id and clears CouponSeq after the callbacks.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using SimpleJSON;

public class WebProtocol_ExistID : WebProtocol
{
    public enum EMacCheckState
    {
        None,
        ExistID,
        NoneID,
        FailedCoupon,
        UsedCoupon,
    }
    public EMacCheckState MacState = EMacCheckState.None;

    private string UniqueID;

    private string ForType;

    public List<SServerData> serverList = new List<SServerData>();

    /// <summary>
    /// Sent only on the CHN path and cleared after every completion, so it has to be set before
    /// each Request that needs it.
    /// </summary>
    public string CouponSeq;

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
    protected override void Reset()
    {
        base.Reset();

        MacState = EMacCheckState.None;
        serverList.Clear();
    }

    /// <summary>
    /// Every transport error counts as ErrorCode_CannotConnect here. Result 1218 returns at once
    /// with MacState unchanged; unknown results call Failed and are returned as is. Afterwards -1
    /// (no account) becomes 0 so the caller proceeds, 0 stays 0, and the coupon codes -3, -4 and -5
    /// become ErrorCode_HandledException. Example: -4 gives UsedCoupon and -1003.
    /// </summary>
    protected override int Ack(bool bError, string result)
    {
        Debug.Log("Ack (" + this.ToString() + ")  result = " + result + bError);

        if (bError)
        {
            ErrorCode = ErrorCode_CannotConnect;
            Failed(result);
            return ErrorCode_CannotConnect;
        }

        ErrorCode = GetResultToJsonData(result, out JsonData_Ack);
        if (ErrorCode == 1218)
        {
            return 1218;
        }
        switch (ErrorCode)
        {
            case 0: MacState = EMacCheckState.ExistID; break;
            case -1: MacState = EMacCheckState.NoneID; break;
            case -5:
            case -3:
                MacState = EMacCheckState.FailedCoupon; break;
            case -4:
                MacState = EMacCheckState.UsedCoupon; break;
            default:
                Failed(ErrorCode.ToString());
                return ErrorCode;
        }

        if (ErrorCode == -1)
        {
            ErrorCode = 0;
        }
        else if( ErrorCode != 0)
        {
            ErrorCode = ErrorCode_HandledException;
        }
        Debug.Log("ErrorCode = " + ErrorCode);
        return ErrorCode;
    }

    /// <summary>
    /// MemberID and CouponSeq are set after base.Completed, so the callbacks still see the old
    /// values.
    /// </summary>
    protected override void Completed(bool bError, string result)
    {
        base.Completed(bError, result);

		Singleton<AccountInfo>.Instance.Account.MemberID = UniqueID;

        CouponSeq = string.Empty;
    }

    public override bool Request(OnResponseDelegate InOnSucceed, OnResponseDelegate InOnFailed)
    {
        if (!base.Request(InOnSucceed, InOnFailed))
        {
            return false;
        }

        List<Parameter> parameters = new List<Parameter>();

        parameters.Add(new Parameter("mac_addr", UniqueID));
        parameters.Add(new Parameter("facebookid", EncryptedPlayerPrefs.GetString("FacebookID", string.Empty)));
        parameters.Add(new Parameter("for_type", ForType));

        // CHN launches send the auth token and coupon with packet_type 5; others use packet_type
        // 84.
        if (Launch.LaunchConfig.IsCountryCode(Launch.eCountryCode.CHN))
        {
            parameters.Add(new Parameter("auth_token", AccountInfo.IXRINIA_AuthToken));
            parameters.Add(new Parameter("coupon_seq", CouponSeq));
            parameters.Add(new Parameter("packet_type", "5"));
        }
        else
        {
            parameters.Add(new Parameter("packet_type", "84"));
        }
        parameters.Add(new Parameter("os", Utility.AES.AESDecrypt128("uTMKTMuFqnNahcFJ8IRRug==")));
        parameters.Add(new Parameter("workout", "1"));

        StartCoroutine(httpPost(parameters, Ack_ReqLogin));

        return true;
    }

    /// <summary>
    /// A nonzero code goes straight to Succeed without reading the server list. Code 0, which
    /// includes the no-account case, reads user_seq and db_index; DBIndex is the static that every
    /// later packet carries.
    /// </summary>
    private void Ack_ReqLogin(bool bError, string result)
    {
        Ack(bError, result);
        Debug.LogError("ErrorCode : " + ErrorCode);
        if (ErrorCode != 0)
        {
            Succeed(result);
            return;
        }
        Singleton<AccountInfo>.Instance.Account.UID = JsonData_Ack["user_seq"].Value;

        DBIndex = JsonData_Ack["db_index"].AsInt;

        JSONNode ServerList = JsonData_Ack["server_list"];

        Debug.Log("ServerList : " + (string)ServerList);

        // Entries are added in reply order. AccountInfo.UniqueIdentifier ends up with the last
        // entry's mac_addr, and nickname and unique id are saved only for entries with a non-empty
        // nickname, so a later named entry overwrites an earlier one.
        for (int i = 0; i < ServerList.Count; i++)
        {
            JSONNode data = ServerList[i];
            SServerData sServerData = new SServerData();
            sServerData.ServerIndex = data["server_index"].AsInt;
            sServerData.bIsCreate = data["iscreate"].AsInt > 0;
            sServerData.ServerName = data["server_name"].Value;
            sServerData.Nickname = data["nickname"].Value;
            sServerData.DbIndex = data["db_index"].AsInt;

            serverList.Add(sServerData);

            AccountInfo.UniqueIdentifier = data["mac_addr"].Value;

			if(!sServerData.Nickname.Equals(string.Empty))
			{
                Debug.LogError("UserNickName = " + sServerData.Nickname);
				EncryptedPlayerPrefs.SetString("UserNickName", sServerData.Nickname);
                EncryptedPlayerPrefs.SetString("UniqueIdentifier", AccountInfo.UniqueIdentifier);
			}

            EncryptedPlayerPrefs.Save();
        }

        Debug.LogError(result);
        Succeed(result);
    }

    public struct SServerData
    {
        public int ServerIndex;
        public int DbIndex;
        public bool bIsCreate;
        public string ServerName;
        public string Nickname;
    }
}
