/*
 * Sends a plain GET to login_2.php under the base host and treats the exact reply false as failure
 * and anything else as success.
 */
using System.Collections.Generic;

using UnityEngine;

public class WebProtocol_Login : WebProtocol
{
    public WebProtocol_Login(){}
    protected override void Reset()
    {
        base.Reset();
    }

    protected override void Completed(bool bError, string result)
    {
        base.Completed(bError, result);
    }

    public override bool Request(OnResponseDelegate InOnSucceed = null, OnResponseDelegate InOnFailed = null)
    {
        if (!base.Request(InOnSucceed, InOnFailed))
        {
            return false;
        }

        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers.Add("UID", "welvetec");

        string url = WebProtocol.host + "login_2.php";
        StartCoroutine(httpGet(url, Responce_Login));

        // The base Request has already stored these same callbacks.
        OnSucceedCallback = InOnSucceed;
        OnFailedCallback = InOnFailed;

        return true;
    }

    private void Responce_Login(bool bError, string result)
    {
        Ack(bError, result);

        // Any text other than an exact false, including an error message, goes to Succeed, whose
        // Completed picks the callback by text.
        if (result.Equals("false"))
        {
            Failed(result);
        }
        else
        {
            Succeed(result);
        }
        
        Debug.Log(result);
    }
}
