/*
 * Tests the game's BuildInfo, covering five areas: the version labels read from the BuildInfo.json
 * resource or its defaults, the target platform and bundle lookups, version comparison,
 * MiniJSON-style decoding, and the build.info and build.gui.version commands and panel buttons in
 * the BuildInfo scene. For tests that need another resource, Load points Host.ResourcesFolder at a
 * temporary folder, loads the game assembly again in a new AssemblyLoadContext and reads that
 * copy's static properties through Get by reflection. Dispose runs after each test, restoring the
 * shipped folder and deleting the temporary one. Scene tests go through ShowScene and then check
 * the screen text, Host.Logs or what a command or button returns.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.Loader;
using Lorrorio.Core;
using Lorrorio.Unity.BuildTools.Runtime;
using Lorrorio.Unity.Debugger;
using UnityEngine;
using Xunit;

public class BuildInfoTests : EngineTest, IDisposable
{
	/// <summary>
	/// The full label that the shipped resource gives. Its short form, per the first test, is
	/// "1.4.2.beta+317".
	/// </summary>
	const string Full = "1.4.2.beta+317.main.a1b2c3d.QA";
	/// <summary>
	/// Captured when the type loads, so Dispose can restore the folder that Load replaces.
	/// </summary>
	static readonly string Shipped = Host.ResourcesFolder;
	/// <summary>
	/// The process id in the name keeps test processes that run at the same time from sharing the
	/// folder.
	/// </summary>
	static readonly string Folder = Path.Combine(Path.GetTempPath(), "buildinfo-" + Environment.ProcessId);

	// BuildInfo loads once a process: a fresh copy of the game's code loads it again, from a folder holding this
	// file (null: none). Returns the copy's BuildInfo.
	static Type Load(string json)
	{
		Directory.CreateDirectory(Folder);
		// Deleting first means a file left by an earlier Load is gone when json is null.
		// File.Delete does not throw if the file is missing.
		File.Delete(Path.Combine(Folder, "BuildInfo.json.txt"));
		if (json != null) File.WriteAllText(Path.Combine(Folder, "BuildInfo.json.txt"), json);
		Host.ResourcesFolder = Folder;
		// The copy has its own statics, so it reads the resource afresh. The BuildInfo already
		// loaded in the test process keeps its values.
		return new AssemblyLoadContext(null).LoadFromAssemblyPath(typeof(BuildInfo).Assembly.Location).GetType(typeof(BuildInfo).FullName);
	}

	static object Get(Type buildInfo, string property) { return buildInfo.GetProperty(property).GetValue(null); }

	/// <summary>
	/// xUnit calls this after each test, so a test that called Load does not leave the temporary
	/// folder in place for the next one.
	/// </summary>
	public void Dispose()
	{
		Host.ResourcesFolder = Shipped;
		if (Directory.Exists(Folder)) Directory.Delete(Folder, true);
	}

	static string ShowScene()
	{
		Application.LoadLevel("BuildInfo");
		Host.Frame();
		return Host.ScreenText();
	}

	[Fact]
	public void LabelsComeFromTheResourceElseTheDefaults()
	{
		// The scene label shows the shipped full label, and the short label cuts it after the
		// build number.
		Assert.Contains("Label \"" + Full + "\"", ShowScene());
		Assert.Equal("1.4.2.beta+317", BuildInfo.clientAppShortLabel);

		Type defaults = Load(null);
		Assert.Equal("0.0.0+0.unknown.unknown.DEV", Get(defaults, "clientAppFullLabel"));
		Assert.Equal("0.0.0+0", Get(defaults, "clientAppShortLabel"));
		// A missing file is not an error: the defaults come with nothing logged.
		Assert.Empty(Host.Logs);
	}

	[Fact]
	public void AnUnreadableFileIsLoggedAndTheDefaultsKept()
	{
		// Truncated JSON is logged as an error and leaves the defaults.
		Type buildInfo = Load("{ \"client.unity.app.VersionId\": ");
		Assert.Equal("0.0.0+0.unknown.unknown.DEV", Get(buildInfo, "clientAppFullLabel"));
		Assert.True(Logged("Error: Problem reading BuildInfo.json"));
	}

	[Fact]
	public void TargetPlatformParsesOnlyAnExactMemberName()
	{
		Assert.Equal(BuildInfo.TargetPlatform.Android, BuildInfo.targetPlatform);
		// Parsing is case sensitive, so "android" does not match the member Android and gives
		// None, the same as a missing key.
		Assert.Equal("None", Get(Load("{ \"client.unity.build.TargetPlatform\": \"android\" }"), "clientAppTargetPlatform").ToString());
		Assert.Equal("None", Get(Load("{}"), "targetPlatform").ToString());
	}

	[Fact]
	public void BundleLookupsTryThePlatformKeyThenDefault()
	{
		Type buildInfo = Load("{ \"client.unity.build.TargetPlatform\": \"iOS\", \"client.unity.bundle.build.ios.NeedsBuilding\": false," +
			" \"client.unity.bundle.build.default.NeedsBuilding\": true, \"client.unity.bundle.build.default.Identifier\": \"all\" }");
		// The platform key "ios" gives false, which wins over the default's true. Identifier has
		// no ios key, so it falls back to the default's "all".
		Assert.Equal(false, Get(buildInfo, "clientHasBundles"));
		Assert.Equal("all", Get(buildInfo, "contentBundleIdentifier"));

		buildInfo = Load("{}");
		// With neither key present, the result is false and null.
		Assert.Equal(false, Get(buildInfo, "clientHasBundles"));
		Assert.Null(Get(buildInfo, "contentBundleIdentifier"));
	}

	[Fact]
	public void CompareVersionOrdersEmptyFirstAndPartsNumerically()
	{
		Assert.Equal(0, BuildInfo.CompareVersion(null, ""));
		Assert.Equal(-1, BuildInfo.CompareVersion("", "0.1"));
		Assert.Equal(1, BuildInfo.CompareVersion("0.1", null));
		// Parts compare as numbers, so 10 > 9, where a text comparison would put "1.2.10" first.
		Assert.True(BuildInfo.CompareVersion("1.2.10", "1.2.9") > 0);
		// Here "1.2" sorts before "1.2.0", yet "1" against "1.0" throws.
		Assert.True(BuildInfo.CompareVersion("1.2", "1.2.0") < 0);
		Assert.Throws<ArgumentException>(() => BuildInfo.CompareVersion("1", "1.0"));
	}

	[Fact]
	public void JsonDecodesToMiniJsonShapes()
	{
		Hashtable table = Serializer.JsonDecode<Hashtable>("{ \"a\": [1, 1.5, true, null, \"s\"], \"o\": {} }", SerializationLibrary.MiniJSON);
		// The expected list requires 1 to decode as an int and 1.5 as a float, and an empty object
		// to decode as a Hashtable.
		Assert.Equal(new ArrayList { 1, 1.5f, true, null, "s" }, (ArrayList)table["a"]);
		Assert.IsType<Hashtable>(table["o"]);
	}

	[Fact]
	public void BuildInfoCommandPrintsTheFile()
	{
		ShowScene();
		Scenes.Step("command build.info");
		Assert.True(Logged("\"client.unity.app.CommitId\": \"a1b2c3d\""));
		// Logs[^1] is the last line logged, which the command writes after printing the file.
		Assert.Equal("Printed build infos for: [" + Full + "]", Host.Logs[^1]);
	}

	[Fact]
	public void DeclaredButtonsRunTheirCommandOrPrintTheirProperty()
	{
		ShowScene();
		// Press returns the printed line. Property buttons print "Name: value" and also log it.
		Assert.Equal("Printed build infos for: [" + Full + "]", CommandPanel.Press("Build/Info"));
		Assert.True(Logged("\"client.unity.app.CommitId\": \"a1b2c3d\""));
		Assert.Equal("Version Id: 1.4.2", CommandPanel.Press("Client/App/Version Id"));
		Assert.Equal("Version Id: 1.4.2", Host.Logs[^1]);
		Assert.Equal("Bundle Identifier: bundles-317", CommandPanel.Press("Client/App/Bundle Identifier"));
		Assert.Equal("Has Bundles: True", CommandPanel.Press("Client/App/Has Bundles"));
	}

	[Fact]
	public void VersionCommandAndButtonToggleTheLabel()
	{
		Assert.Contains("Label \"" + Full + "\" (x:5.00, y:746.00", ShowScene());
		Scenes.Step("command build.gui.version off");
		// With the GUI off, the screen shows no text at all.
		Assert.Equal("UIVersion GUI is now disabled", Host.Logs[^1]);
		Assert.Equal("", Host.ScreenText());
		// With no argument the command toggles, so the hidden label shows again.
		Scenes.Step("command build.gui.version");
		Assert.Contains(Full, Host.ScreenText());
		Scenes.Step("command build.gui.version on");
		Assert.Equal("UIVersion GUI is now enabled", Host.Logs[^1]);
		Scenes.Step("button Build/GUI/Version/Toggle GUI");
		Assert.Equal("UIVersion GUI is now disabled", Host.Logs[^1]);
		Assert.Equal("", Host.ScreenText());
	}

	[Fact]
	public void VersionCommandRefusesUnknownArgumentsAndGoesWithTheLabel()
	{
		ShowScene();
		// An unknown extra argument is refused and the label stays shown.
		Assert.StartsWith("Unknown argument: sideways", CommandLine.Execute("build.gui.version on sideways"));
		Assert.Contains(Full, Host.ScreenText());

		UnityEngine.Object.Destroy(GameObject.Find("UIVersion"));
		Host.Frame();
		// Once the UIVersion object is destroyed and a frame has run, the command is unknown and
		// its button press gives null.
		Assert.Equal("Unknown command: build.gui.version", CommandLine.Execute("build.gui.version"));
		Assert.Null(CommandPanel.Press("Build/GUI/Version/Toggle GUI"));
	}
}
