/*
 * App42 storage callback that ignores successful results and only records an exception's text,
 * which getResult returns; it stays empty until a failure.
 */
using UnityEngine;
using System;

using com.shephertz.app42.paas.sdk.csharp;
using com.shephertz.app42.paas.sdk.csharp.storage;

namespace AssemblyCSharp
{
	public class StorageResponse : App42CallBack 
	{
		private string result = string.Empty;
	
		public StorageResponse()
		{
		}
		
		public void OnSuccess(object obj)
		{
		}
		
		public void OnException(Exception e)
		{
			result =  e.ToString();
		}
		
		public string getResult()
		{
			return result;
		}
	}
}
