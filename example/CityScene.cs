// The scene "City": the boot object LegoID and the game's server, then "City_Mobile" (loaded with `load`) with
// LegoIDOnCityLoaded, LEGOIDScreenRotation and the city UI (src/CityUI.cs).
using UnityEngine;

public static partial class Scenes
{
	static void RegisterCity()
	{
		Verbs["load"] = a => Application.LoadLevel(a);
		Host.RegisterScene("City", () =>
		{
			GameServer.Start(LegoAPI.instance.primaryKey);
			GameObject legoID = new GameObject("LegoID");
			legoID.AddComponent<LEGOIDCallbackHandler>();
			legoID.AddComponent<LegoIDManager>();
			legoID.AddComponent<LegoIDServices>();
		});
		Host.RegisterScene("City_Mobile", () =>
		{
			new GameObject("CityLoaded").AddComponent<LegoIDOnCityLoaded>();
			new GameObject("ScreenRotation").AddComponent<LEGOIDScreenRotation>().desiredState = SCREEN_ROTATION.LANDSCAPE_AUTO;
			new GameObject("CityUI").AddComponent<CityUI>();
		});
	}
}
