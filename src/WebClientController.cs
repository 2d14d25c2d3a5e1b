/*
 * Keeps one persistent host GameObject for web protocol components, adding each component by type
 * on first use and reusing it afterwards. RequestProtocol gets or creates the component, casts it
 * to WebProtocol and starts its request with the success and failure callbacks. Awake keeps the
 * first instance across scene loads, and ForceDelete destroys that instance's GameObject at once
 * and clears the static reference so that a new one can be created.
 */
using UnityEngine;
using Debug = UnityEngine.Debug;

public class WebClientController : Singleton<WebClientController>
{
    public static void ForceDelete() {
        if (Singleton<WebClientController>.instance != null) {
            GameObject.DestroyImmediate(Singleton<WebClientController>.Instance.gameObject);
        }
        Singleton<WebClientController>.instance = null;
    }

    protected override void Awake()
    {
        if (instance == null)
        {  //instance가 null. 즉, 시스템상에 존재하지 않을때
            instance = gameObject.GetComponent<WebClientController>();
            DontDestroyOnLoad(gameObject); //씬이 변경되도 삭제하지 않음
        }
        else if (instance != this)
        { //instance가 내가 아니라면 이미 instance가 하나 존재하고 있다는 의미. 두개 이상 있을수 없으니 방금 만들어진 자신을 삭제
            Debug.LogWarning("A Singleton already exists! Destroying new one.");
            Destroy(this);
        }
    }

    public void Dummy() { }
    
    void OnEnable()
    {
    }

    /// <summary>
    /// GetComponent returns an existing component of that type if there is one, so repeated
    /// requests for the same protocol reuse one component.
    /// </summary>
    public Component GetProtocol( System.Type ProtocolType )
    {
        Component		Component = GetComponent( ProtocolType );
        if( Component == null ) 
        {
            Component = gameObject.AddComponent( ProtocolType );
        }

        return Component;
    }

    public WebProtocol RequestProtocol( System.Type ProtocolType, OnResponseDelegate InOnSucceed = null, OnResponseDelegate InOnFailed = null )
    {
        // ProtocolType has to be a WebProtocol component, because the result is cast before it is
        // used.
        WebProtocol Proto = (WebProtocol)GetProtocol( ProtocolType );
        Debug.LogWarning( Proto );
        if( Proto == null ) return null;
        Proto.Request( InOnSucceed, InOnFailed );                
        return Proto;
    }

    // Callback functions

    private void Completed_RequestLogin()
    {
    }
};
