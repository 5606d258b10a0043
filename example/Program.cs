// The start: does the engine's part and no more. It builds the named scene as its scene file would, runs the
// frame loop and feeds the devices from standard input, one line a step, printing the log as it goes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static partial class Scenes
{
	// Input verbs: each takes the rest of its line.
	public static Dictionary<string, Action<string>> Verbs = new Dictionary<string, Action<string>>
	{
		{ "key", a => Host.Key(Enum.Parse<KeyCode>(Word(a, 0), true), Word(a, 1) != "up") },
		{ "axis", a => Host.Axis(Word(a, 0), Number(Word(a, 1))) },
		{ "mouse", a => Host.Mouse(Number(Word(a, 0)), Number(Word(a, 1)), Word(a, 2) != "up") },
		{ "orientation", a => Host.Orientation(Enum.Parse<DeviceOrientation>(a, true)) },
		{ "network", a => Host.Reachability(Enum.Parse<NetworkReachability>(a, true)) },
		{ "language", a => Host.Language(Enum.Parse<SystemLanguage>(a, true)) },
		{ "press", a => Host.Press(a) },
		{ "type", a => Host.Type(int.Parse(Word(a, 0)), Rest(a, 1)) },
		{ "send", a => Send(Word(a, 0), Word(a, 1), Rest(a, 2)) },
		{ "wait", a => Host.Run(Number(a)) },
		{ "resume", a => Host.Paused = false },
		{ "screen", a => Console.WriteLine("screen: " + Host.ScreenText()) },
		{ "objects", a => Console.WriteLine("objects: " + Host.ObjectsText()) },
		{ "set", a => Set(Word(a, 0), Word(a, 1), Word(a, 2), Rest(a, 3)) },
	};

	// Registers every scene: each scene file adds a static Register… method to this class.
	public static void RegisterAll()
	{
		foreach (MethodInfo m in typeof(Scenes).GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
			if (m.Name.StartsWith("Register") && m.Name != "RegisterAll") m.Invoke(null, null);
	}

	// Applies one input line; device lines are followed by one frame.
	public static void Step(string line)
	{
		line = line.Trim();
		if (line.Length == 0 || line.StartsWith("#")) return;
		string verb = Word(line, 0);
		Action<string> action;
		if (!Verbs.TryGetValue(verb, out action)) { Console.WriteLine("unknown input: " + line + " (known: " + string.Join(", ", Verbs.Keys) + ")"); return; }
		action(Rest(line, 1));
		if (verb != "wait" && verb != "screen" && verb != "objects") Host.Frame();
	}

	static void Send(string objectName, string method, string arg)
	{
		GameObject target = GameObject.Find(objectName);
		if (target == null) Console.WriteLine("no object " + objectName);
		else target.SendMessage(method, arg.Length > 0 ? Value(arg, ParameterType(target, method)) : null, SendMessageOptions.RequireReceiver);
	}

	// The type that the receiver of a message takes, as the engine finds it: by name on the object's behaviours.
	static Type ParameterType(GameObject target, string method)
	{
		foreach (MonoBehaviour receiver in target.GetComponents<MonoBehaviour>())
			for (Type t = receiver.GetType(); t != null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == method && m.GetParameters().Length == 1) return m.GetParameters()[0].ParameterType;
		return typeof(string);
	}

	// The inspector's part: sets a public field or property of a component.
	static void Set(string objectName, string componentName, string memberName, string value)
	{
		GameObject target = GameObject.Find(objectName);
		Component component = target == null ? null : target.GetComponents<Component>().FirstOrDefault(c => c.GetType().Name == componentName);
		FieldInfo field = component == null ? null : component.GetType().GetField(memberName);
		PropertyInfo property = component == null ? null : component.GetType().GetProperty(memberName);
		if (target == null) Console.WriteLine("no object " + objectName);
		else if (component == null) Console.WriteLine("no component " + componentName + " on " + objectName);
		else if (field == null && (property == null || property.GetSetMethod() == null)) Console.WriteLine("no member " + memberName + " on " + componentName);
		else
			try
			{
				if (field != null) field.SetValue(component, Value(value, field.FieldType));
				else property.SetValue(component, Value(value, property.PropertyType));
			}
			catch (ArgumentException) { Console.WriteLine("can't set " + memberName + " to " + value); }
	}

	// A value as the member or parameter takes it: a number, a whole number, true/false, an enum's name, else the text.
	static object Value(string text, Type type)
	{
		try { return type.IsEnum ? Enum.Parse(type, text, true) : type.IsPrimitive ? Convert.ChangeType(text, type, CultureInfo.InvariantCulture) : text; }
		catch (Exception) { return text; }
	}

	public static string Word(string s, int index) { string[] w = s.Split(' ', StringSplitOptions.RemoveEmptyEntries); return index < w.Length ? w[index] : ""; }
	public static string Rest(string s, int index) { string[] w = s.Split(' ', index + 1, StringSplitOptions.RemoveEmptyEntries); return index < w.Length ? w[index] : ""; }
	public static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }
}

public static class Program
{
	public static int Main(string[] args)
	{
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Scenes.RegisterAll();
		if (args.Length == 0 || !Host.Scenes.Contains(args[0]))
		{
			Console.WriteLine("usage: dotnet run --project example -- <Scene> < example/<Scene>.txt; scenes: " + string.Join(", ", Host.Scenes));
			return 1;
		}
		Application.LoadLevel(args[0]);
		string line;
		while ((line = Console.ReadLine()) != null) Scenes.Step(line);
		return 0;
	}
}
