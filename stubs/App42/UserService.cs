// Stand-in for the App42 cloud SDK's user service: accounts kept in the local document store
// (db "app42", collection "users", documents {"userName","password"}) and checked for real.
using System;
using System.Text.Json.Nodes;

namespace com.shephertz.app42.paas.sdk.csharp.user
{
	public class User
	{
		readonly string userName;

		public User(string userName)
		{
			this.userName = userName;
		}

		public string GetUserName() { return userName; }
	}

	public class UserService
	{
		const string Db = "app42";
		const string Collection = "users";

		/// <summary>The email is not kept.</summary>
		public void CreateUser(string userName, string password, string email, App42CallBack cb)
		{
			if (Reply.Offline(cb))
				return;
			if (DocumentStore.FindFirst(Db, Collection, "userName", userName) != null)
			{
				Reply.Failure(cb, new App42Exception("Bad Request: UserName '" + userName + "' already exists", 400, 2001));
				return;
			}
			JsonObject doc = new JsonObject { ["userName"] = userName, ["password"] = password };
			DocumentStore.Insert(Db, Collection, doc);
			Reply.Success(cb, new User(userName));
		}

		public void Authenticate(string userName, string password, App42CallBack cb)
		{
			if (Reply.Offline(cb))
				return;
			StoredDoc doc = DocumentStore.FindFirst(Db, Collection, "userName", userName);
			if (doc == null)
			{
				Reply.Failure(cb, new App42Exception("Not Found: UserName '" + userName + "' does not exist", 404, 2000));
				return;
			}
			if (DocumentStore.Text(doc.Json["password"]) != password)
			{
				Reply.Failure(cb, new App42Exception("Unauthorized: UserName/Password did not match. Authentication Failed.", 401, 2002));
				return;
			}
			Reply.Success(cb, new User(userName));
		}
	}
}
