/*
 * Holds two App42 callbacks with no lasting effect. The follower handler reads Follower, Leader
 * and Option from the JSON response into locals and does nothing else.
 */
using System;
using com.shephertz.app42.paas.sdk.csharp;
using com.shephertz.app42.paas.sdk.csharp.storage;
using System.Net.Mail;
using SimpleJSON;
using UnityEngine;

public class AddRemoveFollowerCallBack : App42CallBack
{
    public void OnSuccess(object response)
    {
        JSONClass jsonResult = (JSONClass)response;
        string follower = jsonResult["Follower"].Value;
        string leader = jsonResult["Leader"].Value;
        string option = jsonResult["Option"].Value;
    }

    public void OnException(Exception e)
    { 
    }
}

/// <summary>
/// SaveDataCallBack passes this class to the SendPushMessage custom-code call, so that call's
/// outcome is ignored.
/// </summary>
public class SendMessageCallBack : App42CallBack
{
    public void OnSuccess(object response)
    { }

    public void OnException(Exception e)
    { }
}
