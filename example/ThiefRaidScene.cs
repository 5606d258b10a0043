// The chase: the player (the chaser, dropping gray areas) runs at thieves that flee, walkers wander, and a bridge
// and a pole carry who crosses them.
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public static partial class Scenes
{
	/// <summary>
	/// Registers the ThiefRaid scene and three verbs. "speed &lt;name&gt; &lt;value&gt;" sets a
	/// named object's NavMeshAgent speed, so "speed Thief1 7" gives it 7. "destroy" removes the
	/// object with the given name. "particles" prints the gravity of each particle system to two
	/// decimals. The helpers build pieces at world positions: Put makes a named object, Thief and
	/// Walker add agents, Trigger adds a 1.5 radius trigger sphere, Node fills one step of an
	/// obstacle's path, and Clip makes a sound clip that has only a name.
	/// </summary>
	static void RegisterThiefRaid()
	{
		Verbs["speed"] = a => GameObject.Find(Word(a, 0)).GetComponent<NavMeshAgent>().speed = Number(Word(a, 1));
		Verbs["destroy"] = a => Object.Destroy(GameObject.Find(a));
		Verbs["particles"] = a => { foreach (ParticleSystem p in Object.FindObjectsOfType(typeof(ParticleSystem))) Console.WriteLine("particles: " + p.name + " gravity " + p.gravityModifier.ToString("F2")); };
		Host.RegisterScene("ThiefRaid", () =>
		{
			//the walkable area: a little larger than the streets, x -32..32, z -28..42
			Host.WalkableArea = new Rect(-32, -28, 64, 70);
			// The GrayArea prefab is the template that the player's ObjectDropper drops.
			GameObject grayArea = Host.Prefab("GrayArea");

			GameObject player = Put("Player", 0, 0, 0);
			// The "Player" tag marks the chaser, and each thief gets the "Enemy" tag.
			player.tag = "Player";
			player.AddComponent<CharacterMovement>();
			player.AddComponent<Menace>();
			player.AddComponent<ObjectDropper>().prefab = grayArea;
			player.AddComponent<SphereCollider>();
			GameObject model = Put("PlayerModel", 0, 0, 0);
			// The model is a child of the player, so its Animator moves with the player.
			model.transform.parent = player.transform;
			model.AddComponent<Animator>();

			Put("HomeNorth", 0, 0, 40).AddComponent<HomeSteer>();
			Put("HomeEast", 30, 0, 20).AddComponent<HomeSteer>();
			Put("HomeWest", -30, 0, 20).AddComponent<HomeSteer>();
			// The three thieves start a few units north of the player at z 6 and z 9.
			Thief("Thief1", 0, 6);
			Thief("Thief2", 4, 9);
			Thief("Thief3", -4, 9);

			Transform[] parks = { Put("ParkA", -25, 0, -25).transform, Put("ParkB", -15, 0, -25).transform };
			// Both walkers use the same park array as their homes.
			Walker("Walker1", -20, -20, parks);
			Walker("Walker2", -22, -18, parks);

			GameObject bridge = Put("Bridge", 10, 0, 0);
			bridge.transform.forward = Vector3.right;
			ObstacleBridge crossing = bridge.AddComponent<ObstacleBridge>();
			crossing.animationType = TweenAnimationType.Roll;
			// The bridge faces +x, and its end is 6 units on at x 16.
			crossing.destination = Put("BridgeEnd", 16, 0, 0).transform;
			GameObject dust = Put("Dust", 10, 0, 0);
			dust.transform.parent = bridge.transform;
			crossing.system = dust.AddComponent<ParticleSystem>();
			// At x 10 with radius 1.5, the trigger covers x 8.5 to 11.5 along z 0.
			Trigger(bridge);

			GameObject pole = Put("Pole", -10, 0, 0);
			pole.transform.forward = Vector3.left;
			PoleObstacleBridge poleCrossing = pole.AddComponent<PoleObstacleBridge>();
			poleCrossing.animationType = TweenAnimationType.PoleJump;
			// The pole's path goes grab, swing, land, from x -11 to -15 and up to a height of 2.
			// The three animation lengths add up to 0.4 + 0.5 + 0.5 = 1.4 s, and only the swing
			// has a loop time.
			poleCrossing.nodes = new[] {
				Node(Put("PoleGrab", -11, 1, 0), "Grab", 0, 0.4f, Interpolate.EaseType.Linear),
				Node(Put("PoleSwing", -13, 2, 0), "Swing", 1, 0.5f, Interpolate.EaseType.EaseInOutQuad),
				Node(Put("PoleLand", -15, 0, 0), "Land", 0, 0.5f, Interpolate.EaseType.EaseOutQuad) };
			Trigger(pole);

			GameObject audio = Put("Audio", 0, 0, 0);
			audio.AddComponent<AudioSource>();
			audio.AddComponent<ThiefRaidAudio>().clips = new[] { Clip("pole_slide"), Clip("dodge"), Clip("slide"), Clip("jump") };
		});
	}

	static GameObject Put(string name, float x, float y, float z)
	{
		GameObject go = new GameObject(name);
		go.transform.position = new Vector3(x, y, z);
		return go;
	}

	static void Thief(string name, float x, float z)
	{
		GameObject thief = Put(name, x, 0, z);
		thief.tag = "Enemy";
		thief.AddComponent<NavMeshAgent>();
		// Thieves get an empty homes array rather than null.
		thief.AddComponent<NavAgentFlee>().homes = new Transform[0];
		thief.AddComponent<SphereCollider>();
	}

	static void Walker(string name, float x, float z, Transform[] homes)
	{
		GameObject walker = Put(name, x, 0, z);
		walker.AddComponent<NavMeshAgent>();
		NavAgentWander wander = walker.AddComponent<NavAgentWander>();
		wander.homes = homes;
		// Each walker waits between 2 and 3 seconds.
		wander.minWaiting = 2;
		wander.maxWaiting = 3;
	}

	static void Trigger(GameObject go)
	{
		SphereCollider trigger = go.AddComponent<SphereCollider>();
		trigger.isTrigger = true;
		trigger.radius = 1.5f;
	}

	static ObstacleNode Node(GameObject at, string trigger, float loopTime, float animLength, Interpolate.EaseType ease)
	{
		return new ObstacleNode { nodeTransform = at.transform, triggerName = trigger, loopTime = loopTime, animLength = animLength, easeType = ease };
	}

	static AudioClip Clip(string name)
	{
		return new AudioClip { name = name };
	}
}
