/*
 * Drives the identity-service client across the City, City_Mobile and LEGOIDTest scenes. Script
 * lines (load, wait, press, send, type, network, orientation) are fed through Scenes.Step, and
 * results are read from the log and from the game server's recorded balance and state. Booting
 * City fetches the endpoints and configuration and sets up the SDK; City_Mobile then checks for a
 * signed-in user and may show the login. Token, deposit, withdraw, balance and state requests go
 * through one queue, one at a time, with a ten-second timeout. Faults placed in GameServer.Faults
 * before loading make a single download error, go silent, answer with text or fail its checksum.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The identity-service client in the example's scenes City and City_Mobile, against the SDK and server stand-ins.
/// </summary>
public class IdentityTests : EngineTest
{
	/// <summary>
	/// Each property looks up the identity object again, so it reflects the currently loaded scene
	/// rather than a cached object.
	/// </summary>
	static GameObject LegoID { get { return GameObject.Find("LegoID"); } }
	static LegoIDServices Services { get { return LegoID.GetComponent<LegoIDServices>(); } }
	static LEGOIDCallbackHandler Handler { get { return LegoID.GetComponent<LEGOIDCallbackHandler>(); } }
	static int Count(string text) { return Host.Logs.Count(l => l.Contains(text)); }
	static void Feed(params string[] lines) { foreach (string line in lines) Scenes.Step(line); }
	/// <summary>
	/// Boots through City and then moves to City_Mobile, where the signed-in check runs; most tests
	/// start from here.
	/// </summary>
	static void City() { Feed("load City", "wait 0.1", "load City_Mobile", "wait 0.2"); }

	[Theory]
	[InlineData(SystemLanguage.German, "de-de")]
	[InlineData(SystemLanguage.Portuguese, "en-us")]
	public void BootFetchesEndpointsSetsUpTheSdkAndReadsTheConfiguration(SystemLanguage language, string locale)
	{
		// The system language chooses the SDK locale: German gives de-de, and Portuguese falls
		// back to en-us. The cookie and privacy links keep en-us either way.
		Host.Language(language);
		Feed("load City", "wait 0.1");
		Assert.Equal(locale, Localization.language);
		Assert.Equal("1.0", Services.version);
		Assert.Equal("false", Services.retired);
		Assert.EndsWith("cookies?app=city&lang=en-us", LegoIDServices.COOKIE_URL);
		Assert.EndsWith("privacy?app=city&lang=en-us", LegoIDServices.PRIVACY_URL);
		Assert.True(Logged("[sdk] set up MyCity with https://account2.toyservices.example/r/account2/en-us/services/account/apiconfigservice.ashx?version=2"));
		Assert.True(Handler.isReady);
		// The configuration download is parsed into legoConfig, and its Experience entry is the
		// name the SDK was set up with.
		Assert.Equal("MyCity", ((JsonValue)Services.legoConfig["Experience"]).GetRaw());
		Assert.True(Services.ready);
	}

	[Fact]
	public void OfflineBootFetchesNothing()
	{
		// With no network the boot makes no SDK request at all, and neither the handler nor the
		// services become ready.
		Host.Reachability(NetworkReachability.NotReachable);
		Feed("load City", "wait 0.1");
		Assert.False(Logged("[sdk] GET"));
		Assert.False(Handler.isReady || Services.ready);
	}

	[Theory]
	[InlineData("endpoints")]
	[InlineData("legoidconfiguration")]
	public void AFailedDownloadLeavesServicesNotReady(string download)
	{
		// A fault keyed by download name makes that one fetch fail, and either failure keeps the
		// services from becoming ready.
		GameServer.Faults[download] = "error";
		Feed("load City", "wait 0.1");
		Assert.False(Services.ready);
	}

	[Fact]
	public void CityLoadWithNobodySignedInShowsTheLoginWhichSignsIn()
	{
		City();
		// The current-user query runs once for the City_Mobile load. With nobody signed in, it
		// opens the login, which signs in as CityBuilder and turns the icon and the deposit button
		// on.
		Assert.Equal(1, Count("[sdk] LEGOIDCurrentUser"));
		Assert.True(Logged("[sdk] log in window opens") && Logged("Log In finish load") && Logged("[sdk] window closed"));
		Assert.True(Handler.Authenticated);
		Assert.Equal("CityBuilder", Handler.LogInName);
		Assert.Equal("[ui] UpdateIconState True", Host.Logs.Last(l => l.Contains("UpdateIconState")));
		Assert.Equal("[ui] SetDepositButtonState True", Host.Logs.Last(l => l.Contains("SetDepositButtonState")));
	}

	[Fact]
	public void ASecondCityLoadsSingletonIsGoneBeforeItsStart()
	{
		City();
		Feed("load City_Mobile", "wait 0.2");
		// Loading City_Mobile again leaves one on-city-loaded object. The new copy is gone before
		// its start runs, so the current-user query is not repeated.
		Assert.Equal(1, Count("[sdk] LEGOIDCurrentUser"));
		Assert.Single(UnityEngine.Object.FindObjectsOfType(typeof(LegoIDOnCityLoaded)));
	}

	[Fact]
	public void CityLoadWithSomeoneSignedInShowsNoLogin()
	{
		Feed("load City", "wait 0.1");
		// Marking the facade as signed in before City_Mobile loads skips the login and fills in
		// the user id.
		LEGOIDFacade.Instance.signedIn = true;
		Feed("load City_Mobile", "wait 0.2");
		Assert.False(Logged("[sdk] log in window opens"));
		Assert.True(Logged("[ui] UpdateIconState True"));
		Assert.Equal("u-1001", User.instance.userId);
	}

	[Fact]
	public void SignUpAndLogOutReachTheSdkAndLogOutTurnsTheIconOff()
	{
		City();
		Feed("press Sign Up", "wait 0.1");
		Assert.True(Logged("[sdk] sign up window opens") && Logged("Signup complete"));
		Feed("press Log Out", "wait 0.1");
		// Log out triggers a second current-user query, which finds nobody and turns the icon off.
		Assert.Equal(2, Count("[sdk] LEGOIDCurrentUser"));
		Assert.False(Handler.Authenticated);
		Assert.Equal("[ui] UpdateIconState False", Host.Logs.Last(l => l.Contains("UpdateIconState")));
	}

	[Fact]
	public void TheManagerDoesNothingOfflineAndShowsTheLoginOnlyInTheCity()
	{
		// ShowLogin sent while only City is loaded opens nothing; the login is shown only once
		// City_Mobile has loaded.
		Feed("load City", "wait 0.1", "send LegoID ShowLogin", "wait 0.1");
		Assert.False(Logged("[sdk] log in window opens"));
		Feed("load City_Mobile", "wait 0.2");
		int sdk = Count("[sdk]");
		Host.Reachability(NetworkReachability.NotReachable);
		// Offline, none of the four messages reaches the SDK, so the count of SDK lines stays
		// where it was.
		Feed("send LegoID ShowLogin", "send LegoID ShowSignup", "send LegoID Logout", "send LegoID Authenticate", "wait 0.1");
		Assert.Equal(sdk, Count("[sdk]"));
	}

	[Fact]
	public void ADestroyedManagerNoLongerListens()
	{
		Feed("load City", "wait 0.1");
		UnityEngine.Object.Destroy(LegoID);
		Host.Frame();
		// After the manager's object is destroyed and a frame has run, nothing listens for the
		// login-complete message, so broadcasting it throws.
		Assert.Throws<BroadcastException>(() => Messenger.Broadcast("LegoIDLoginComplete"));
	}

	[Fact]
	public void DepositWithdrawBalanceAndStateGoOneAtATimeInOrder()
	{
		City();
		Feed("press Collect 100 studs", "press Deposit", "press Withdraw 50", "press Balance", "press Save State", "press Load State", "wait 0.5");
		// Split on slashes, segments 7 and 8 of each logged request are the service and the call.
		// For a deposit request, segment 7 is currency.svc and segment 8 is deposit.
		string[] requests = Host.Logs.Where(l => l.StartsWith("[sdk] GET https://www") || l.StartsWith("[sdk] POST")).Select(l => l.Split('/')[7] + "/" + l.Split('/')[8]).ToArray();
		// Deposit and withdraw each fetch a fresh token first, while the balance and the two state
		// calls go straight out, all in the order pressed.
		Assert.Equal(new[] { "currency.svc/token", "currency.svc/deposit", "currency.svc/token", "currency.svc/withdraw", "currency.svc/balance", "state.svc/put", "state.svc/get" }, requests);
		int studs = User.instance.GetStuds();
		Assert.True(Logged("[ui] StudsDeposited " + studs) && Logged("[ui] TransferResultReceived True"));
		Assert.True(Logged("Analytics event: category=Stud_Transfer, action=Deposit succeded, label=" + studs));
		// The server balance ends at the deposited studs less the 50 withdrawn, and the saved
		// state reads back as the stored text.
		Assert.Equal(studs - 50, GameServer.Balance);
		Assert.Equal("harbour-built", GameServer.State);
	}

	[Fact]
	public void OnlySetStateRunsWhenNobodyIsSignedIn()
	{
		// With nobody signed in, deposit, balance and state reads send nothing. SetState still
		// posts, and the server rejects its token with 403, leaving its state unchanged.
		Feed("load City", "wait 0.1", "send LegoID Deposit", "send LegoID GetBalance", "send LegoID GetState", "send LegoID SetState quiet-town", "wait 0.1");
		Assert.Equal(1, Count("[sdk] POST"));
		Assert.False(Logged("[sdk] GET https://www"));
		Assert.True(Logged("[sdk] LEGOIDGenericPostRequestFailed 403 Unknown token"));
		Assert.Equal("", GameServer.State);
	}

	[Fact]
	public void AnOfflineRequestFailsOnALaterFrameAndTheQueueGoesOn()
	{
		City();
		// A deposit pressed while offline reports nothing on that frame; its failure and the
		// failed transfer appear only after the wait.
		Feed("press Collect 100 studs", "network NotReachable", "press Deposit");
		Assert.False(Logged("[ui] TransferResultReceived"));
		Feed("wait 0.1");
		Assert.True(Logged("[sdk] LEGOIDGetRequestFailed Network unreachable") && Logged("[ui] TransferResultReceived False"));
		// Back online, the next queued call runs normally, so the failure did not stall the queue.
		Feed("network ReachableViaLocalAreaNetwork", "press Balance", "wait 0.1");
		Assert.True(Logged("[sdk] LEGOIDGetRequestUpdate <result><response>0</response>"));
	}

	[Fact]
	public void TheServerTakesSignedRequestsOnlyByPostWithAnIssuedTokenAndUnescapesThem()
	{
		Feed("load LEGOIDTest", "wait 0.1", "press Show Log In", "wait 0.1");
		LegoID.SendMessage("GetToken");
		// SetState, sent straight after GetToken, is posted with that token. The server stores the
		// text with its space intact after unescaping.
		LegoID.SendMessage("SetState", "old town");
		Feed("wait 0.2");
		Assert.Equal("old town", GameServer.State);
		// Call path 1 is retyped to a deposit path with a made-up token and called by GET. The
		// server refuses it with 405 and moves no studs.
		Feed("type 1 https://www.toyservices.example/city/services/city/mycity/currency.svc/deposit/500/no-token", "press Apply endpoint change", "press Call endpoint", "wait 0.1");
		Assert.True(Logged("[sdk] LEGOIDGetRequestFailed 405 Method Not Allowed"));
		Assert.Equal(0, GameServer.Balance);
	}

	[Fact]
	public void AnAnswerWithABadChecksumIsIgnoredAndTheQueueGoesOn()
	{
		// A deposit answer with a bad checksum is dropped without reporting the deposit, and the
		// queued balance request still goes out.
		GameServer.Faults["currency-deposit"] = "checksum";
		City();
		Feed("press Collect 100 studs", "press Deposit", "press Balance", "wait 0.2");
		Assert.False(Logged("StudsDeposited"));
		Assert.True(Logged("[sdk] GET https://www.toyservices.example/city/services/city/mycity/currency.svc/balance"));
	}

	[Fact]
	public void AnUnansweredDepositTimesOutAfterTenSecondsAsAFailedDeposit()
	{
		GameServer.Faults["currency-deposit"] = "silence";
		City();
		// At 9.8 seconds the silent deposit is still waiting. By 10.2 seconds it has timed out and
		// is reported as a failed deposit, with analytics logging the failure and the studs held.
		Feed("press Collect 100 studs", "press Deposit", "wait 9.8");
		Assert.False(Logged("[ui] DepositComplete"));
		Feed("wait 0.4");
		Assert.True(Logged("[ui] DepositComplete") && Logged("[ui] TransferResultReceived False"));
		Assert.True(Logged("action=Deposit failed, label=" + User.instance.GetStuds()));
	}

	[Fact]
	public void AnAnswerAfterItsTimeoutIsDroppedAndTheNextServiceWaitsForItsOwn()
	{
		// Balance and state reads go silent, with a token request queued behind them.
		GameServer.Faults["currency-balance"] = GameServer.Faults["state-get"] = "silence";
		City();
		LegoID.SendMessage("GetBalance");
		LegoID.SendMessage("GetState");
		LegoID.SendMessage("GetToken");
		// After 10.1 seconds the balance read has timed out and the state read has been sent.
		Feed("wait 10.1");
		Assert.True(Logged("[sdk] GET https://www.toyservices.example/city/services/city/mycity/state.svc/get"));
		// This answer arrives after the balance read timed out and is dropped. So the state read
		// keeps waiting and the token request is not sent.
		LegoID.SendMessage("LEGOIDGetRequestUpdate", "<result><response>0</response><checksum>0</checksum></result>");
		Feed("wait 0.1");
		Assert.False(Logged("currency.svc/token"));
		// Only the state read's own ten-second timeout lets the token request go out.
		Feed("wait 10");
		Assert.True(Logged("[sdk] GET https://www.toyservices.example/city/services/city/mycity/currency.svc/token"));
	}

	[Fact]
	public void AFailedTokenEmptiesTheQueue()
	{
		// A failing token request fails the deposit waiting on it and clears the queue, so no POST
		// follows.
		GameServer.Faults["token-get"] = "error";
		City();
		Feed("press Collect 100 studs", "press Deposit", "wait 0.2");
		Assert.True(Logged("[sdk] LEGOIDGetRequestFailed 500") && Logged("[ui] TransferResultReceived False"));
		Assert.False(Logged("[sdk] POST"));
	}

	[Theory]
	[InlineData("error", "Get request failed with error: 500 Internal Server Error")]
	[InlineData("text", "The get request response data is not XML")]
	public void AFailedRequestGoesOnWithTheNextAndANonXmlAnswerIsLogged(string fault, string logged)
	{
		// A server error fails the balance read, and the queue moves on to the state read within
		// 0.2 seconds. A text answer is logged as not XML, and the state read is not sent in that
		// time.
		GameServer.Faults["currency-balance"] = fault;
		City();
		LegoID.SendMessage("GetBalance");
		LegoID.SendMessage("GetState");
		Feed("wait 0.2");
		Assert.True(Logged(logged));
		Assert.Equal(fault == "error", Logged("[sdk] GET https://www.toyservices.example/city/services/city/mycity/state.svc/get"));
	}

	[Fact]
	public void ScreenRotationFollowsTheDeviceWithinTheLandscapePairOnceTheSdkIsSetUp()
	{
		City();
		// Once the SDK is set up, the City_Mobile load sends landscape-normal once. Turning the
		// device to landscape-right then sends landscape-inverted, while portrait and face-up send
		// nothing.
		Assert.Equal(1, Count("[sdk] orientation LANDSCAPE_NORMAL"));
		Feed("orientation LandscapeRight", "orientation Portrait", "orientation FaceUp");
		Assert.Equal(new[] { "[sdk] orientation LANDSCAPE_NORMAL", "[sdk] orientation LANDSCAPE_INVERTED" }, Host.Logs.Where(l => l.StartsWith("[sdk] orientation")));
	}

	[Fact]
	public void AFixedScreenRotationIsSentOnce()
	{
		Feed("load City", "wait 0.1");
		Application.LoadLevel("City_Mobile");
		// The level is loaded directly, so the fixed rotation is set before any frame runs. That
		// one rotation is sent, and the later device turns add nothing.
		UnityEngine.Object.FindObjectOfType<LEGOIDScreenRotation>().desiredState = SCREEN_ROTATION.PORTRAIT_INVERTED;
		Feed("orientation LandscapeRight", "orientation Portrait", "wait 0.2");
		Assert.Equal(new[] { "[sdk] orientation PORTRAIT_INVERTED" }, Host.Logs.Where(l => l.StartsWith("[sdk] orientation")));
	}
}
