/*
 * Forwards the outcome of a rating submission to EventManager. Success and failure each raise
 * their own event, and the response content is never read.
 */
using System;
using com.shephertz.app42.paas.sdk.csharp;
using com.shephertz.app42.paas.sdk.csharp.storage;
using System.Net.Mail;
using SimpleJSON;
using UnityEngine;

public class SubmitRatingCallBack : App42CallBack
{
    public void OnSuccess(object response)
    {
        EventManager.GetInstance().DispatchOnSubmitRatingSuccess();
    }

    public void OnException(Exception e)
    {
        EventManager.GetInstance().DispatchOnSubmitRatingFailed();
    }
}
