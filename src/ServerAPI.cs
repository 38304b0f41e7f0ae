/*
 * Sends form POST and plain GET requests to one game server, and gates each request on a
 * reachability check. Post and Get call NetworkAvailable, which fails at once when the device
 * reports no network. Otherwise it runs INetworkAvailable on a temporary GameObject, and the real
 * request goes ahead only if the server's check endpoint returns exactly "TRUE". The request then
 * runs as a second coroutine on its own temporary GameObject, and its callbacks fire after the
 * response arrives. Every URL is built as Domain/DirectoryPath/path.
 */
using LitJson;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class ServerAPI
{
    /// <summary>
    /// Each callback takes one string, which is the response body or an error text. The default
    /// value lets a callback be invoked with no argument.
    /// </summary>
    public delegate void WWWCallBack(string RequestedString = "");
    public delegate void WWWErrorCallBack(string RequestedString = "");

    /// <summary>
    /// Domain and DirectoryPath are public static fields read at every request, so changing them
    /// redirects every later call.
    /// </summary>
    public static string Domain = "http://www.gameserver.example";
    public static string DirectoryPath = "rest/game-server";

    public static void Post(string URL, Dictionary<string, string> Param, WWWCallBack CallBack, WWWErrorCallBack ErrorCallBack, bool loading = false)
    {
        NetworkAvailable(
         (string success) =>
         {
             // With a null success callback no request is ever sent, even though the network check
             // has already run.
             if (CallBack != null)
             {
                 GameObject TempObject = new GameObject("Co-routine (POST Request)");
                 MonoBehaviourEmpty MonoBehaviourObject;
                 MonoBehaviourObject = TempObject.AddComponent<MonoBehaviourEmpty>();
                 MonoBehaviourObject.StartCoroutine(IRequest(URL, Param, CallBack, ErrorCallBack, TempObject, loading));
             }
         },
         (string fail) =>
         {
             if (ErrorCallBack != null)
             {
                 ErrorCallBack(fail);
             }
         }
     );
    }

    /// <summary>
    /// The debug lines below run as soon as the check starts, before any response has arrived.
    /// </summary>
    public static void Get(string URL, WWWCallBack CallBack, WWWErrorCallBack ErrorCallBack, bool loading = false)
    {
        NetworkAvailable(
        (string success) =>
        {
            if (CallBack != null)
            {
                GameObject TempObject = new GameObject("Co-routine (GET Request)");
                MonoBehaviourEmpty MonoBehaviourObject;
                MonoBehaviourObject = TempObject.AddComponent<MonoBehaviourEmpty>();
                MonoBehaviourObject.StartCoroutine(IRequest(URL, null, CallBack, ErrorCallBack, TempObject, loading));
            }
        },
        (string fail) =>
        {
            if (ErrorCallBack != null)
            {
                ErrorCallBack(fail);
            }
        }
        );
        // Request Debug Log
        Debug.Log("[ServerAPI > Get] Request ---------------- ");
        Debug.Log("Request URL: " + URL);
        Debug.Log("------------------------------------------ ");
    }

    /// <summary>
    /// Example: File "user_login/lookup" becomes Domain + "/" + DirectoryPath +
    /// "/user_login/lookup".
    /// </summary>
    static IEnumerator IRequest(string File, Dictionary<string, string> Param, WWWCallBack CallBack, WWWErrorCallBack ErrorCallBack, GameObject TempObject, bool loading = false)
    {
        StringBuilder URLBuilder = new StringBuilder();
        URLBuilder.Append(Domain);
        URLBuilder.Append("/");
        URLBuilder.Append(DirectoryPath);
        URLBuilder.Append("/");
        URLBuilder.Append(File);

        WWW www;

        // A non-null Param makes WWW send a form POST. A null Param, which is what Get passes,
        // sends a GET.
        if (Param != null)
        {
            WWWForm Form = new WWWForm();
            foreach (KeyValuePair<string, string> item in Param)
            {
                Form.AddField(item.Key, item.Value);
            }
            www = new WWW(URLBuilder.ToString(), Form);
        }
        else
        {
            www = new WWW(URLBuilder.ToString());
        }

        if (www != null)
        {
            yield return www;
        }

        // Both callbacks and the cleanup of the temporary object depend on CallBack being
        // non-null. Post and Get start this coroutine only when it is.
        if (CallBack != null)
        {
            // Success is judged only by an empty error text. The body is passed on as raw text,
            // unparsed.
            if (string.IsNullOrEmpty(www.error))
            {
                CallBack(www.text);
            }
            else if (ErrorCallBack != null)
            {
                ErrorCallBack(www.error);
            }

            if (TempObject != null)
            {
                // Destroy is deferred to the end of the frame, so the Dispose below still runs in
                // this coroutine.
                GameObject.Destroy(TempObject);
            }
        }
        www.Dispose();
    }

    /// <summary>
    /// Device reachability only shows that some network is up, so the server's check endpoint is
    /// queried as well.
    /// </summary>
    public static void NetworkAvailable(WWWCallBack SuccessCallBack, WWWErrorCallBack ErrorCallBack)
    {
        //Create Co-Routine for Check the Opened Url.

        var internetReachability = Application.internetReachability;

        // This failure is reported synchronously, so the error callback can run before Post or Get
        // returns.
        if (internetReachability == NetworkReachability.NotReachable)
        {
            ErrorCallBack("NetworkReachability.NotReachable");
            return;
        }
        else
        {
            GameObject TempObject = new GameObject("Co-routine (Network)");
            MonoBehaviourEmpty MonoBehaviourObject;
            MonoBehaviourObject = TempObject.AddComponent<MonoBehaviourEmpty>();
            MonoBehaviourObject.StartCoroutine(INetworkAvailable(
                (string success) =>
                {
                    // The check's result text is dropped, and the caller's success callback always
                    // receives an empty string.
                    SuccessCallBack(string.Empty);
                },
                (string fail) =>
                {
                    ErrorCallBack(fail);
                }
                , TempObject));
        }
    }

    static IEnumerator INetworkAvailable(WWWCallBack SuccessCallBack, WWWErrorCallBack ErrorCallBack, GameObject TempObject = null)
    {
        StringBuilder URLBuilder = new StringBuilder();
        URLBuilder.Append(Domain);
        URLBuilder.Append("/");
        URLBuilder.Append(DirectoryPath);
        URLBuilder.Append("/check");

        WWW www = new WWW(URLBuilder.ToString());
        yield return www;

        if (www.text == "TRUE")
        {
            SuccessCallBack(string.Empty);
        }
        else
        {
            ErrorCallBack(www.error);
        }
        www.Dispose();

        // The temporary object is optional; it is destroyed only when one was passed in.
        if (TempObject != null)
        {
            GameObject.Destroy(TempObject);
        }
    }
}
