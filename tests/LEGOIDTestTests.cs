/*
 * Checks the identity SDK's test panel in its scene by pressing buttons and typing into numbered
 * on-screen fields, then reading the screen text and the log. At start the panel fills its fields
 * with the configuration and call paths, taken from PlayerPrefs when stored, and with the callback
 * handler's rect and experience. Each Apply button writes one field back: paths go to PlayerPrefs
 * and the SDK, and the rect and experience go to the handler.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The identity SDK's test panel in the example's scene LEGOIDTest.
/// </summary>
public class LEGOIDTestTests : EngineTest
{
	const string Config = "https://account2.toyservices.example/r/account2/en-us/services/account/apiconfigservice.ashx?version=2";
	const string Services = "https://www.toyservices.example/city/services/city/mycity/";
	static LEGOIDCallbackHandler Handler { get { return GameObject.Find("LegoID").GetComponent<LEGOIDCallbackHandler>(); } }
	static void Feed(params string[] lines) { foreach (string line in lines) Scenes.Step(line); }
	/// <summary>
	/// Searches the text the host renders, where each control appears with its kind, field number
	/// and quoted value.
	/// </summary>
	static bool Shows(string text) { return Host.ScreenText().Contains(text); }

	[Fact]
	public void StartShowsTheDefaultPathsSavesTheConfigurationPathAndShowsTheHandlersValues()
	{
		Feed("load LEGOIDTest", "wait 0.1");
		Assert.True(Shows("TextArea #0 \"" + Config + "\"") && Shows("TextArea #1 \"" + Services + "currency.svc/balance\""));
		// The configuration path is saved at start, before anyone applies it.
		Assert.Equal(Config, PlayerPrefs.GetString("configEndpoint"));
		// Fields 2 to 5 show the handler's rect as x, y, width and height, and field 6 shows its
		// experience.
		Assert.True(Shows("TextField #2 \"0.25\"; TextField #3 \"0.25\"; TextField #4 \"0.5\"; TextField #5 \"0.5\"") && Shows("TextField #6 \"MyCity\""));
	}

	[Fact]
	public void StartTakesTheStoredPathsAndCallsTheStoredCallPath()
	{
		// Stored paths take the place of the defaults, and Call endpoint requests the stored call
		// path.
		PlayerPrefs.SetString("configEndpoint", Config + "&stored=1");
		PlayerPrefs.SetString("callEndpoint", Services + "state.svc/get");
		Feed("load LEGOIDTest", "wait 0.1", "press Call endpoint", "wait 0.1");
		Assert.True(Shows("TextArea #0 \"" + Config + "&stored=1\"") && Shows("TextArea #1 \"" + Services + "state.svc/get\""));
		Assert.True(Logged("[sdk] GET " + Services + "state.svc/get"));
	}

	[Fact]
	public void TheButtonsReachTheSdkAndItsRepliesReachTheHandler()
	{
		Feed("load LEGOIDTest", "wait 0.1", "press Show Log In", "wait 0.1", "press Authenticate", "wait 0.1", "press Show Sign Up", "wait 0.1");
		Assert.True(Logged("Log In started") && Logged("isAuthenticate True") && Logged("Signup complete"));
		Assert.Equal("CityBuilder", Handler.LogInName);
		Feed("press Log out", "wait 0.1", "press Call endpoint", "wait 0.1");
		Assert.True(Logged("{\"Data\":{\"LoggedOut\":true}}") && Logged("isAuthenticate False"));
		Assert.True(Logged("[sdk] LEGOIDGetRequestUpdate <result><response>0</response>"));
		Assert.True(Shows("Label \"[sdk] LEGOIDGetRequestUpdate"));
		Feed("press Clear Log");
		Assert.False(Shows("Label \"[sdk]"));
		// Close Windows adds exactly one window-closed log line.
		int closed = Host.Logs.FindAll(l => l == "[sdk] window closed").Count;
		Feed("press Close Windows");
		Assert.Equal(closed + 1, Host.Logs.FindAll(l => l == "[sdk] window closed").Count);
	}

	[Fact]
	public void ApplyingTheConfigurationPathSavesItAndSetsTheSdkUpAgain()
	{
		Feed("load LEGOIDTest", "wait 0.1", "type 0 " + Config + "&v=3", "press Apply config change", "wait 0.1");
		Assert.Equal(Config + "&v=3", PlayerPrefs.GetString("configEndpoint"));
		// Endpoint set up is logged twice, once at start and once for the change, and the SDK
		// fetches the new path.
		Assert.Equal(2, Host.Logs.FindAll(l => l == "Endpoint set up").Count);
		Assert.True(Logged("[sdk] GET " + Config + "&v=3"));
	}

	[Fact]
	public void ApplyingTheCallPathSavesItForTheNextCall()
	{
		Feed("load LEGOIDTest", "wait 0.1", "type 1 " + Services + "state.svc/get", "press Apply endpoint change", "press Call endpoint", "wait 0.1");
		Assert.Equal(Services + "state.svc/get", PlayerPrefs.GetString("callEndpoint"));
		Assert.True(Logged("[sdk] GET " + Services + "state.svc/get"));
	}

	[Fact]
	public void ApplyingTheRectTakesWhatParsesAndRevertsWhatDoesNot()
	{
		// Field 2 parses and goes to the handler. Field 3 does not parse, so the handler keeps
		// 0.25 and the field is reset to it. The SDK then gets the location rounded to two
		// decimals.
		Feed("load LEGOIDTest", "wait 0.1", "type 2 0.1", "type 3 abc", "press Apply Rect change", "wait 0.02");
		Assert.Equal(0.1f, Handler.xMin);
		Assert.Equal(0.25f, Handler.yMin);
		Assert.True(Shows("TextField #2 \"0.1\"; TextField #3 \"0.25\""));
		Assert.True(Logged("[sdk] location (x:0.10, y:0.25, width:0.50, height:0.50)"));
	}

	[Fact]
	public void ApplyingTheExperienceHandsItAndTheEndpointToTheSdk()
	{
		// Applying the experience sets the SDK up again with the new name and the current
		// configuration path.
		Feed("load LEGOIDTest", "wait 0.1", "type 6 MyTown", "press Apply experience change");
		Assert.Equal("MyTown", Handler.experience);
		Assert.True(Logged("[sdk] set up MyTown with " + Config));
	}

	[Fact]
	public void BackAsksForTheTestMenuAndEscapeQuits()
	{
		Feed("load LEGOIDTest", "wait 0.1", "press Back to test menu");
		// Back asks for TestMain, and loading it fails with a logged error here; Escape then
		// requests quit.
		Assert.True(Logged("Level 'TestMain' (-1) couldn't be loaded"));
		Feed("key Escape");
		Assert.True(Host.QuitRequested);
	}
}
