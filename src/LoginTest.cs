/*
 * Sends a login request through the web client singleton and logs whether the success or the
 * failure callback ran.
 */
using UnityEngine;

public class LoginTest : MonoBehaviour
{
    public void LoginTestFunction()
    {
        Singleton<WebClientController>.Instance.RequestProtocol(typeof(WebProtocol_Login), LoginSuccess, LoginFailed);
    }

    public void LoginSuccess(int nError)
    {
        Debug.Log("LoginSuccess");
    }

    public void LoginFailed(int nError)
    {
        Debug.Log("LoginFailed");
    }
}
