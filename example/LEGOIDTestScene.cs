// The scene "LEGOIDTest": the identity SDK's test panel on the boot object LegoID (whose client sets the SDK up),
// with the on-screen log, the city UI's listeners (no buttons) and the local game server.
using UnityEngine;

public static partial class Scenes
{
	static void RegisterLEGOIDTest()
	{
		Host.RegisterScene("LEGOIDTest", () =>
		{
			GameServer.Start(LegoAPI.instance.primaryKey);
			GameObject legoID = new GameObject("LegoID");
			legoID.AddComponent<LEGOIDTest>().background = new Texture2D(1, 1) { name = "blank" };
			legoID.AddComponent<ScreenDebug>();
			legoID.AddComponent<LegoIDManager>();
			legoID.AddComponent<LegoIDServices>();
			new GameObject("CityUI").AddComponent<CityUI>().buttons = false;
		});
	}
}
