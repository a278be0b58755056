using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Microsoft.Data.Sqlite;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the README's start program (example/) as a player would: a fresh process with its own data
/// and store folders, commands on standard input, and what it prints back.
/// </summary>
public sealed class Host : IDisposable
{
	public readonly string Data, Store;
	readonly string root;

	public Host()
	{
		root = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Data = Path.Combine(root, "data");
		Store = Path.Combine(root, "store");
		Directory.CreateDirectory(Data);
		Directory.CreateDirectory(Store);
	}

	/// <summary>Starts the program, types the commands, and returns all it printed.</summary>
	public string Run(string commands, params string[] env)
	{
		ProcessStartInfo p = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Example.dll"))
		{
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
			RedirectStandardError = true,
			WorkingDirectory = root,
		};
		p.Environment["GAME_DATA_DIR"] = Data;
		p.Environment["GAME_STORE_DIR"] = Store;
		for (int i = 0; i + 1 < env.Length; i += 2) p.Environment[env[i]] = env[i + 1];
		using (Process proc = Process.Start(p))
		{
			proc.StandardInput.Write(commands.Replace("; ", "\n") + "\nquit\n");
			proc.StandardInput.Close();
			string err = null;
			proc.ErrorDataReceived += (s, e) => { if (e.Data != null) err += e.Data + "\n"; };
			proc.BeginErrorReadLine();
			string output = proc.StandardOutput.ReadToEnd();
			Assert.True(proc.WaitForExit(60000), "the program did not end");
			Assert.True(err == null, "standard error: " + err);
			return output;
		}
	}

	/// <summary>A new player who signed up with the given name.</summary>
	public string SignUp(string name = "alice", string password = "secret")
	{
		string output = Run("type CreateProfileController.nameField " + name + "; type CreateProfileController.passwordField " + password + "; call CreateProfileController.OnCreateUser; wait 1");
		Assert.Contains("[scene] MainMenu", output);
		return output;
	}

	/// <summary>The rows of a query on the game's config.db, each as column=value pairs.</summary>
	public List<Dictionary<string, object>> Rows(string sql)
	{
		List<Dictionary<string, object>> rows = new List<Dictionary<string, object>>();
		using (SqliteConnection c = new SqliteConnection("Data Source=" + Path.Combine(Data, "config.db") + ";Pooling=False"))
		{
			c.Open();
			SqliteCommand cmd = c.CreateCommand();
			cmd.CommandText = sql;
			using (SqliteDataReader r = cmd.ExecuteReader())
				while (r.Read())
				{
					Dictionary<string, object> row = new Dictionary<string, object>();
					for (int i = 0; i < r.FieldCount; i++) row[r.GetName(i)] = r.IsDBNull(i) ? null : r.GetValue(i);
					rows.Add(row);
				}
		}
		return rows;
	}

	public void Sql(string sql) { Rows(sql); }

	/// <summary>The documents of a collection in the App42 stand-in's store, as JSON text.</summary>
	public List<string> Docs(string collection, string db = "YOUR_APP42_DB_NAME")
	{
		string dir = Path.Combine(Store, db, collection);
		List<string> docs = new List<string>();
		if (Directory.Exists(dir))
		{
			string[] files = Directory.GetFiles(dir, "*.json");
			Array.Sort(files);
			foreach (string f in files) docs.Add(File.ReadAllText(f));
		}
		return docs;
	}

	/// <summary>Puts a document into the store, as the backend's own jobs would.</summary>
	public void Put(string collection, string json, string db = "YOUR_APP42_DB_NAME")
	{
		string dir = Path.Combine(Store, db, collection);
		Directory.CreateDirectory(dir);
		File.WriteAllText(Path.Combine(dir, DateTime.UtcNow.Ticks.ToString("D20") + Guid.NewGuid().ToString("N") + ".json"), json);
	}

	/// <summary>What each `show` printed, in order.</summary>
	public static List<string> Shows(string output)
	{
		List<string> shows = new List<string>();
		foreach (string part in output.Split("> show\n").Skip(1))
		{
			int end = part.IndexOf("\n> ");
			shows.Add(end < 0 ? part : part.Substring(0, end));
		}
		return shows;
	}

	/// <summary>The text after the last occurrence of a marker, e.g. what the last "show" printed.</summary>
	public static string After(string output, string marker)
	{
		int i = output.LastIndexOf(marker, StringComparison.Ordinal);
		Assert.True(i >= 0, marker + " not in output:\n" + output);
		return output.Substring(i);
	}

	public void Dispose()
	{
		try { Directory.Delete(root, true); } catch (IOException) { }
	}
}
