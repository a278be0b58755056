// The host program: it does the engine's part for the game's scripts. It registers a builder for
// each scene (Scenes.cs), loads Splash, runs frames and reads commands from standard input, one
// a line, printing what the game logs as it goes. README.md lists the commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public static class Program
{
	public static int Main(string[] args)
	{
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Scenes.Register();
		Engine.LoadFirstScene("Splash");
		Run(1f);
		string line;
		while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) continue;
			Console.WriteLine("> " + line);
			if (line == "quit") break;
			try { Command(line); }
			catch (Exception e) { Console.WriteLine("[host] " + e.Message); }
		}
		return 0;
	}

	static void Run(float seconds)
	{
		int frames = Math.Max(1, (int)Math.Round(seconds / Time.deltaTime));
		for (int i = 0; i < frames && !Engine.QuitRequested; i++) Engine.Frame();
	}

	static void Command(string line)
	{
		List<string> words = Split(line);
		string verb = words[0];
		switch (verb)
		{
			case "call": Call(words[1], words.Skip(2).ToList()); break;
			case "type": TypeInto(words[1], line.Length > IndexAfter(line, 2) ? line.Substring(IndexAfter(line, 2)) : string.Empty); break;
			case "click": Click(words[1], words.Count > 2 ? int.Parse(words[2]) : 1); break;
			case "mouse": Input.EngineMouse(words[1], F(words[2]), F(words[3]), words.Count > 4 ? int.Parse(words[4]) : 0); break;
			case "touch":
				for (int i = 1; i + 2 < words.Count; i += 3)
					Input.EngineTouch((TouchPhase)Enum.Parse(typeof(TouchPhase), words[i], true), F(words[i + 1]), F(words[i + 2]));
				break;
			case "key": Input.EngineKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true)); break;
			case "hit":
				{
					GameObject a = Named(words[1]), b = Named(words[2]);
					Engine.SendMessage(a, "OnCollisionEnter2D", new Collision2D(b));
					Engine.SendMessage(b, "OnCollisionEnter2D", new Collision2D(a));
					break;
				}
			case "enter":
				{
					GameObject a = Named(words[1]), b = Named(words[2]);
					Engine.SendMessage(a, "OnTriggerEnter2D", b.GetComponent<Collider2D>() ?? b.AddComponent<BoxCollider2D>());
					break;
				}
			case "wait": Run(F(words[1])); return;
			case "show": Show(); return;
			default: Console.WriteLine("[host] unknown command: " + verb); return;
		}
		Run(2 * Time.deltaTime);
	}

	static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	/// <summary>Words split on spaces; "double quotes" keep spaces in one word.</summary>
	static List<string> Split(string line)
	{
		List<string> words = new List<string>();
		StringBuilder w = new StringBuilder();
		bool quoted = false, any = false;
		foreach (char c in line)
		{
			if (c == '"') { quoted = !quoted; any = true; continue; }
			if (c == ' ' && !quoted) { if (any) words.Add(w.ToString()); w.Clear(); any = false; continue; }
			w.Append(c);
			any = true;
		}
		if (any) words.Add(w.ToString());
		return words;
	}

	static int IndexAfter(string line, int words)
	{
		int i = 0;
		for (int n = 0; n < words; n++)
		{
			while (i < line.Length && line[i] == ' ') i++;
			while (i < line.Length && line[i] != ' ') i++;
		}
		return Math.Min(line.Length, i + 1);
	}

	static Component Active(string typeName)
	{
		foreach (GameObject go in Engine.LiveObjects())
			if (go.activeInHierarchy)
				foreach (Component c in go.GetComponents<Component>())
					if (c.GetType().Name == typeName) return c;
		throw new Exception("no active " + typeName);
	}

	static GameObject Named(string name)
	{
		foreach (GameObject go in Engine.LiveObjects())
			if (go.activeInHierarchy && go.name == name) return go;
		throw new Exception("no active object named " + name);
	}

	static void Call(string target, List<string> args)
	{
		string[] parts = target.Split('.');
		Component c = Active(parts[0]);
		MethodInfo m = c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
			.FirstOrDefault(x => x.Name == parts[1] && x.GetParameters().Length == args.Count);
		if (m == null) throw new Exception("no method " + target + " with " + args.Count + " arguments");
		ParameterInfo[] ps = m.GetParameters();
		object[] values = new object[args.Count];
		for (int i = 0; i < args.Count; i++) values[i] = Convert(args[i], ps[i].ParameterType);
		try { m.Invoke(c, values); }
		catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
	}

	static object Convert(string s, Type t)
	{
		if (t == typeof(string)) return s;
		if (t.IsEnum) return Enum.Parse(t, s, true);
		if (t == typeof(Color) || t == typeof(Color32))
		{
			string h = s.TrimStart('#');
			Color32 c = new Color32(System.Convert.ToByte(h.Substring(0, 2), 16), System.Convert.ToByte(h.Substring(2, 2), 16),
				System.Convert.ToByte(h.Substring(4, 2), 16), h.Length >= 8 ? System.Convert.ToByte(h.Substring(6, 2), 16) : (byte)255);
			return t == typeof(Color) ? (object)(Color)c : c;
		}
		return System.Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
	}

	static void TypeInto(string target, string text)
	{
		string[] parts = target.Split('.');
		Component c = Active(parts[0]);
		object field = Scenes.Get(c, parts[1]);
		if (field is InputField) ((InputField)field).text = text;
		else if (field is Text) ((Text)field).text = text;
		else throw new Exception(target + " is not an InputField or Text");
	}

	/// <summary>Presses a button, or flips a toggle, as a tap on it would.</summary>
	static void Click(string name, int n)
	{
		int seen = 0;
		foreach (GameObject go in Engine.LiveObjects())
		{
			if (!go.activeInHierarchy || go.name != name) continue;
			Button b = go.GetComponent<Button>();
			Toggle toggle = go.GetComponent<Toggle>();
			if ((b == null || !b.enabled) && toggle == null) continue;
			if (++seen < n) continue;
			foreach (Component c in go.GetComponents<Component>())
				if (c is IPointerClickHandler) ((IPointerClickHandler)c).OnPointerClick(new PointerEventData());
			if (b != null) b.onClick.Invoke();
			if (toggle != null)
			{
				toggle.isOn = !toggle.isOn;
				toggle.onValueChanged.Invoke();
			}
			return;
		}
		throw new Exception("no active button or toggle number " + n + " named " + name);
	}

	static void Show()
	{
		Console.WriteLine("scene " + Engine.ActiveScene);
		foreach (GameObject go in Engine.LiveObjects())
			if (go.transform.parent == null && go.activeSelf) Show(go, 1);
	}

	static void Show(GameObject go, int depth)
	{
		foreach (string line in Lines(go, depth)) Console.WriteLine(line);
	}

	/// <summary>An object's line, with what it shows, then its children's; objects that show nothing are left out.</summary>
	static List<string> Lines(GameObject go, int depth)
	{
		StringBuilder sb = new StringBuilder();
		foreach (Component c in go.GetComponents<Component>())
		{
			if (c is Text && ((Text)c).text != string.Empty) sb.Append(" text=\"").Append(((Text)c).text.Replace("\n", "\\n")).Append('"');
			if (c is InputField) sb.Append(" input=\"").Append(((InputField)c).text).Append('"');
			if (c is Image)
			{
				Image i = (Image)c;
				if (i.sprite != null) sb.Append(" sprite=").Append(i.sprite.name);
				if (i.color != Color.white) sb.Append(" color=").Append(i.color);
				if (i.fillAmount != 1f) sb.Append(" fill=").Append(i.fillAmount.ToString("0.00"));
				RectTransform rt = (RectTransform)go.transform;
				if (rt.sizeDelta.x != 0 || rt.sizeDelta.y != 0) sb.Append(" size=").Append(rt.sizeDelta).Append(" pos=").Append(rt.anchoredPosition).Append(" turned ").Append(rt.eulerAngles.z.ToString("0.#"));
			}
			if (c is SpriteRenderer)
			{
				SpriteRenderer r = (SpriteRenderer)c;
				if (r.sprite != null) sb.Append(" sprite=").Append(r.sprite.name);
				if (r.color != Color.white) sb.Append(" color=").Append(r.color);
			}
			if (c is LineRenderer) sb.Append(" line ").Append(((LineRenderer)c).GetPosition(0)).Append(" to ").Append(((LineRenderer)c).GetPosition(1));
			if (c is Toggle) sb.Append(" toggle=").Append(((Toggle)c).isOn ? "on" : "off");
			if (c is Slider) sb.Append(" value=").Append(((Slider)c).value);
			if (c is Button) sb.Append(" [button]");
			if (c is AudioSource && ((AudioSource)c).clip != null || c is AudioSource && ((AudioSource)c).isPlaying)
				sb.Append(" audio=").Append(((AudioSource)c).isPlaying ? "playing" : "stopped").Append(((AudioSource)c).mute ? ",muted" : "");
		}
		if (go.GetComponent<Renderer>() != null || go.GetComponent<Collider2D>() != null)
			sb.Append(" at ").Append(go.transform.position).Append(" turned ").Append(go.transform.eulerAngles.z.ToString("0.#")).Append(" scale ").Append(go.transform.lossyScale);
		List<string> lines = new List<string>();
		foreach (Transform child in go.transform)
			if (child.gameObject.activeSelf) lines.AddRange(Lines(child.gameObject, depth + 1));
		if (sb.Length > 0 || lines.Count > 0 || depth == 1) lines.Insert(0, new string(' ', depth * 2) + go.name + sb);
		return lines;
	}
}
