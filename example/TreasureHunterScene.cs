// The treasure-hunt minigame's scenes: "TreasureHunter" holds the controller, which loads the level
// "TreasureHunter_Web" additively. Art is left out: models are empty objects.
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Builds the two treasure-hunt scenes and registers "broadcast", which sends an event by name,
	/// and "look", which prints an object's position, angles and, if it has a rigidbody, its speed.
	/// Place makes a named object at a local position under an optional parent, and with no parent
	/// that position is in world space. Trigger&lt;T&gt; adds a trigger sphere of a given radius
	/// and then component T, and returns T so the caller can set it up. The web scene places the
	/// submarine, two geysers, a shark bunch, a treasure prefab with five spawn points, the radar
	/// and the air meter.
	/// </summary>
	static GameObject Place(string name, float x, float y, float z, Transform parent = null)
	{
		GameObject go = new GameObject(name);
		// The parent is set before the local position so that the position is taken relative to
		// the parent: CenterOfMass under the submarine at (0,50,0) ends up at (0,50,0.5) in the
		// world.
		go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	static T Trigger<T>(GameObject go, float radius) where T : Component
	{
		SphereCollider c = go.AddComponent<SphereCollider>();
		c.radius = radius;
		c.isTrigger = true;
		return go.AddComponent(typeof(T)) as T;
	}

	static void RegisterTreasureHunter()
	{
		Verbs["broadcast"] = a => Messenger.Broadcast(a);
		Verbs["look"] = a =>
		{
			GameObject go = GameObject.Find(a);
			if (go == null) { System.Console.WriteLine("no object " + a); return; }
			Transform t = go.transform;
			// The speed is printed with one decimal and only when the object has a rigidbody.
			System.Console.WriteLine(a + ": at " + t.position + ", angles " + t.eulerAngles + (t.rigidbody ? ", speed " + t.rigidbody.velocity.magnitude.ToString("0.0") : ""));
		};
		Host.RegisterScene("TreasureHunter", () => Place("MinigameController", 0, 0, 0).AddComponent<TreasureHunterMinigameController>());
		Host.RegisterScene("TreasureHunter_Web", () =>
		{
			GameObject sub = Place("Submarine", 0, 50, 0);
			sub.tag = "Player";
			Place("CenterOfMass", 0, 0, 0.5f, sub.transform);
			sub.AddComponent<Rigidbody>();
			sub.AddComponent<SphereCollider>().radius = 2;
			sub.AddComponent<InputManager>();
			sub.AddComponent<VirtualJoytickTreasureHunter>();
			PhysicSubmarine drive = sub.AddComponent<PhysicSubmarine>();
			drive.submarine = Place("Hull", 0, 0, 0, sub.transform).transform;
			drive.maxSpeed = 20;
			drive.enginePower = 10;
			// The submarine's top speed is 20, and these drive values go to its physics script.
			drive.forceMultiplier = 50;

			GameObject geyser = Place("SlowGeyser", 0, 50, 80);
			SlowDownOnCollision slow = geyser.AddComponent<SlowDownOnCollision>();
			slow.slowDownMaxSpeed = 5;
			slow.delayToNormalSpeed = 2;
			// The slow geyser's trigger has radius 8, and the geyser cycles 4 s on and 2 s off.
			DeepSeaGeyser jet = Trigger<DeepSeaGeyser>(geyser, 8);
			jet.particles = geyser.AddComponent<ParticleSystem>();
			jet.delay_on = 4;
			jet.delay_off = 2;

			geyser = Place("PushGeyser", 215, 40, 194);
			jet = Trigger<DeepSeaGeyser>(geyser, 10);
			jet.particles = geyser.AddComponent<ParticleSystem>();
			// The push geyser does not slow the submarine, starts off, and cycles 4 s on and 1 s
			// off.
			jet.slowDown = false;
			jet.startOn = false;
			jet.delay_on = 4;
			jet.delay_off = 1;

			GameObject shark = Host.Prefab("Shark");
			// The shark prefab gets an empty model child, and the SharkBunch trigger with radius
			// 25 is given this prefab.
			shark.AddComponent<DeepSeaShark>().sharkModel = Place("SharkModel", 0, 0, 0, shark.transform);
			GameObject bunch = Place("SharkBunch", 40, 30, 215);
			slow = bunch.AddComponent<SlowDownOnCollision>();
			slow.slowDownMaxSpeed = 8;
			slow.delayToNormalSpeed = 3;
			// Unlike the geyser's slow-down, this slow-down has autoDestruct set.
			slow.autoDestruct = true;
			Trigger<SharkBunch>(bunch, 25).sharkPrefab = shark;

			GameObject treasure = Host.Prefab("Treasure");
			Trigger<TreasureCollector>(treasure, 4);
			Place("Treasures", 0, 0, 0).AddComponent<TreasureSpawnPoints>().treasurePrefab = treasure;
			// The coordinates are flat x, y, z triples, and the loop steps by 3: i = 6 gives
			// SpawnPoint2 at (42, 51, 215), and five triples give SpawnPoint0 to SpawnPoint4.
			float[] points = { 12, 51, 135, -40, 50, 160, 42, 51, 215, 127, 51, 195, 360, 83, 194 };
			for (int i = 0; i < points.Length; i += 3)
				Place("SpawnPoint" + i / 3, points[i], points[i + 1], points[i + 2]).AddComponent<TreasureSpawnPoint>();

			GameObject atlas = Host.Prefab("RadarAtlas");
			atlas.AddComponent<UIAtlas>();
			GameObject radar = Place("Radar", 900, 100, 0);
			radar.AddComponent<AudioSource>().clip = new AudioClip { name = "beep" };
			UISprite sprite = Place("bg", 0, 0, 0, radar.transform).AddComponent<UISprite>();
			sprite.atlas = atlas.GetComponent<UIAtlas>();
			sprite.spriteName = "radar_bg";
			sprite.width = 200;
			// The sprite variable now holds the arrow, so radarArrow gets the arrow's transform
			// and not the background's.
			sprite = Place("arrow", 0, 0, 0, radar.transform).AddComponent<UISprite>();
			sprite.atlas = atlas.GetComponent<UIAtlas>();
			sprite.spriteName = "radar_arrow";
			RadarUI ui = radar.AddComponent<RadarUI>();
			ui.radarArrow = sprite.transform;

			Place("Clouds", 0, 120, 0).AddComponent<SurroundClouds>();
			Place("AirMeter", 0, 0, 0).AddComponent<AirMeter>();
		});
	}
}
