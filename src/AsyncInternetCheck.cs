/*
 * Runs an internet check on a thread-pool thread and exposes its last result through one shared
 * static flag. StartAsync clears the flag and then starts AsyncWorker.DoWork through the
 * delegate's BeginInvoke. onServerResponse later stores the EndInvoke result, so InternetAvailable
 * reads false until that callback has run.
 */
using UnityEngine;
using System.Runtime.Remoting.Messaging;

/// <summary>
/// Script que se encarga de chequear la conexion a Internet de forma asincrona
/// </summary>
public class AsyncInternetCheck : MonoBehaviour {

    private delegate bool myCallBackDelegate(string url);

    private static bool serverResponse = false;

    public AsyncInternetCheck()
    {
        serverResponse = false;
    }

    public static bool InternetAvailable()
    {
        return serverResponse;
    }

    public static void StartAsync(string url)
    {
        // Clearing first means a poll made while a new check is running reports false, not the
        // previous result.
        serverResponse=false;
        AsyncInternetCheck.myCallBackDelegate t = new AsyncInternetCheck.myCallBackDelegate(new AsyncWorker().DoWork);
        t.BeginInvoke(url, new System.AsyncCallback(AsyncInternetCheck.onServerResponse), null);
    }

    static void onServerResponse(System.IAsyncResult result)
    {
        AsyncResult res = (AsyncResult)result;
        AsyncInternetCheck.myCallBackDelegate cstDelegate = (AsyncInternetCheck.myCallBackDelegate)res.AsyncDelegate;
        AsyncInternetCheck.serverResponse = cstDelegate.EndInvoke(result);

    }

}
