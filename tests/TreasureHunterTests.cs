/*
 * Plays the TreasureHunter level through the engine host and checks submarine steering and
 * physics, the geysers, the sharks, treasure spawning and collection, radar markers and beeps, the
 * clouds, and the win and lose outcomes. Play loads the level, advances one frame so the scene
 * objects exist, caches the player's PhysicSubmarine and the AirMeter in fields, and by default
 * steps on until the air meter has started. Tests then place the submarine with Put, feed axes,
 * keys or the mouse through Host, and advance time. RunChecked also asserts the speed cap and the
 * altitude band on every frame it steps.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TreasureHunterTests : EngineTest
{
	/// <summary>
	/// Both fields are set by Play, which must run before Put, RunChecked or any test body uses
	/// them.
	/// </summary>
	PhysicSubmarine sub;
	AirMeter air;

	// Loads the level as the example does; with intro, runs until the intro is over.
	void Play(bool intro = true)
	{
		Application.LoadLevel("TreasureHunter");
		Host.Frame();
		sub = GameObject.FindWithTag("Player").GetComponent<PhysicSubmarine>();
		air = Object.FindObjectOfType<AirMeter>();
		// At most 200 frames are waited, so an intro that never ends cannot hang the test; with
		// intro false no frames are waited and the air meter stays unstarted.
		for (int i = 0; i < 200 && intro && !air.started; i++) Host.Frame();
	}

	// Stops the engine and places the submarine.
	void Put(float x, float y, float z)
	{
		// Stopping the engine and the body keeps the submarine where it was placed, which the
		// position checks right after Put depend on.
		sub.enginePower = 0;
		sub.rigidbody.velocity = Vector3.zero;
		sub.transform.position = new Vector3(x, y, z);
	}

	static Transform Find(string name) { return GameObject.Find(name).transform; }
	static Transform[] Treasures() { return Find("Treasures").Cast<Transform>().ToArray(); }
	static int Beeps() { return Host.Logs.Count(l => l.Contains("[audio] Radar plays beep")); }

	void RunChecked(float seconds)
	{
		// Steps one frame per 0.02 s of the requested time; 2.5 s gives 125 iterations.
		for (int i = 0; i < seconds / 0.02f; i++)
		{
			Host.Frame();
			// The 1e-3 margin absorbs float rounding when the speed sits exactly at the cap.
			Assert.True(sub.rigidbody.velocity.magnitude <= sub.maxSpeed + 1e-3f);
			// Clamped on each fixed step, before the body moves.
			Assert.InRange(sub.transform.position.y, sub.minMaxAltitude.x, sub.minMaxAltitude.y + sub.maxSpeed * 0.02f);
		}
	}

	[Fact]
	public void AxesTurnAndPitchTheSubmarineWhichThrustsAlongItsHeading()
	{
		Play();
		// A ceiling of 55 just above the start height of 50 lets the later climb be checked
		// against it, ending between 54.9 and 55.5.
		sub.minMaxAltitude = new Vector2(0, 55);
		sub.transform.position = new Vector3(-300, 50, 0);
		RunChecked(2.5f);
		Assert.Equal(Vector3.forward * sub.maxSpeed, sub.rigidbody.velocity);
		Host.Axis("Horizontal", 1);
		RunChecked(1);
		// One second of full right axis turns the heading by about 30°; holding the vertical axis
		// for 2 s reaches upDownAngle, and releasing it returns to near 0 within 2 s.
		Assert.InRange(sub.m_turn, 29.5f, 30.5f);
		Host.Axis("Horizontal", 0);
		Host.Axis("Vertical", 1);
		RunChecked(2);
		Assert.Equal(sub.upDownAngle, sub.m_upAndDown);
		Host.Axis("Vertical", 0);
		RunChecked(2);
		Assert.InRange(sub.m_upAndDown, 0, 0.5f);
		Assert.InRange(sub.transform.position.y, 54.9f, 55.5f);
	}

	[Fact]
	public void SpaceTurnsAboutAndSubRotationRollsTheHull()
	{
		Play();
		// A one-frame Space press starts a turn-about that is partway at 0.1 s and completes at
		// 180°. SubRotation then rolls the hull about 180° at 0.5 s and back to identity by 1.1 s.
		Host.Key(KeyCode.Space, true);
		Host.Frame();
		Host.Key(KeyCode.Space, false);
		Host.Run(0.1f);
		Assert.InRange(sub.m_turn, 10, 170);
		Host.Run(1);
		Assert.Equal(180, sub.m_turn, 1);
		Transform hull = Find("Hull");
		Messenger.Broadcast("SubRotation");
		Host.Run(0.5f);
		Assert.InRange(hull.localEulerAngles.z, 170, 190);
		Host.Run(0.6f);
		Assert.True(hull.localRotation == Quaternion.identity);
	}

	[Fact]
	public void WithoutInputEnableTheAxesDoNothing()
	{
		Play();
		sub.InputEnable = false;
		Host.Axis("Horizontal", 1);
		Host.Axis("Vertical", 1);
		Host.Run(1);
		Assert.Equal(0, sub.m_turn);
		Assert.Equal(0, sub.m_upAndDown);
	}

	[Fact]
	public void TouchOnEitherHalfOfTheScreenSteersThatWay()
	{
		Play();
		// Holding at x 900 turns about +30° in 1 s, and the heading is kept after release; holding
		// at x 100 for 2 s brings it to about -30°.
		Host.Mouse(900, 300, true);
		Host.Run(1);
		Assert.InRange(sub.m_turn, 29, 31);
		Host.Mouse(900, 300, false);
		Host.Run(1);
		Assert.InRange(sub.m_turn, 29, 31);
		Host.Mouse(100, 300, true);
		Host.Run(2);
		Assert.InRange(sub.m_turn, -31, -29);
	}

	[Fact]
	public void GeysersCycleAndOnlyActWhileEmitting()
	{
		// Without waiting for the intro, the geyser cycles are observed from the start of the
		// level.
		Play(false);
		ParticleSystem slow = GameObject.Find("SlowGeyser").GetComponent<ParticleSystem>();
		ParticleSystem push = GameObject.Find("PushGeyser").GetComponent<ParticleSystem>();
		Assert.True(slow.isPlaying);
		Assert.False(push.isPlaying);
		// Off at the start (startOn false), the pushing geyser doesn't push.
		Vector3 start = sub.transform.position;
		Put(215, 45, 194);
		Host.Run(0.2f);
		Assert.Equal(45, sub.transform.position.y);
		Put(start.x, start.y, start.z);
		// Twelve one-second samples of the slow geyser must read on three, off two, on four, off
		// two, on one.
		bool[] seen = new bool[12];
		for (int s = 0; s < 12; s++) { Host.Run(1); seen[s] = slow.isPlaying; }
		Assert.Equal(new[] { true, true, true, false, false, true, true, true, true, false, false, true }, seen);
		Assert.True(push.isPlaying);

		// Entering the slow geyser while it emits (until 16 s) shakes the hull once, staying inside or not.
		Transform hull = Find("Hull");
		Put(0, 50, 75);
		Host.Run(0.5f);
		// Two iTween components on the hull mark the shake, and a cap below 20 marks the slowdown;
		// re-entering after the geyser stops adds no shake.
		Assert.Equal(2, hull.GetComponents<iTween>().Length);
		Assert.True(sub.maxSpeed < 20);
		Put(0, 50, 0);
		Host.Run(4);
		Assert.False(slow.isPlaying);
		Put(0, 50, 75);
		Host.Run(0.5f);
		Assert.Empty(hull.GetComponents<iTween>());

		// The pushing geyser emits from 16 s to 20 s.
		Put(215, 45, 194);
		Host.Run(0.2f);
		// While emitting, the pushing geyser lifts the submarine above 46 with a velocity within
		// 1° of straight up.
		Assert.True(sub.transform.position.y > 46);
		Assert.True(Vector3.Angle(sub.rigidbody.velocity, Vector3.up) < 1);
		Host.Run(3);
		Assert.False(push.isPlaying);
		Put(215, 45, 194);
		Host.Run(0.2f);
		Assert.Equal(45, sub.transform.position.y);
	}

	[Fact]
	public void SlowdownLowersTheSpeedCapThenItRecovers()
	{
		Play();
		Transform hull = Find("Hull");
		Put(0, 50, 75);
		Host.Run(0.5f);
		Assert.NotEqual(Vector3.zero, hull.localPosition);
		// Tracks the lowest cap over 80 frames, which must reach 5. By then the hull shake has
		// ended and the geyser object still exists. Three seconds away, the cap recovers to 19–20
		// while MaxSpeed reads 20.
		float least = sub.maxSpeed;
		for (int i = 0; i < 80; i++) { Host.Frame(); least = Mathf.Min(least, sub.maxSpeed); }
		Assert.Equal(5, least, 2);
		Assert.Equal(Vector3.zero, hull.localPosition);
		Assert.True(GameObject.Find("SlowGeyser"));
		Put(0, 50, 0);
		Host.Run(3);
		Assert.InRange(sub.maxSpeed, 19, 20);
		Assert.Equal(20, sub.MaxSpeed);
	}

	[Fact]
	public void SharksCircleUntilThePlayerComesThenFleeAlongItsHeading()
	{
		Play();
		Transform bunch = Find("SharkBunch");
		Transform[] sharks = bunch.Cast<Transform>().ToArray();
		// The three sharks sit at local heights 0, 25 and 50; circling moves them while keeping
		// each one's distance from the bunch centre.
		Assert.Equal(new float[] { 0, 25, 50 }, sharks.Select(s => s.localPosition.y));
		Vector3 before = sharks[0].localPosition;
		Host.Run(1);
		Assert.NotEqual(before, sharks[0].localPosition);
		Assert.Equal(before.magnitude, sharks[0].localPosition.magnitude, 3);

		Vector3[] start = sharks.Select(s => s.position).ToArray();
		// Bringing the submarine to the sharks slows it and sends each shark about 100 units
		// within 30.5° of +z. The sharks then hold still, and the bunch is gone by 1.1 s.
		Put(40, 50, 205);
		Host.Run(2);
		Assert.True(sub.maxSpeed < 20);
		for (int i = 0; i < 3; i++)
		{
			Vector3 away = sharks[i].position - start[i];
			Assert.InRange(away.magnitude, 99, 101);
			Assert.True(Vector3.Angle(away, Vector3.forward) <= 30.5f);
		}
		Vector3 fled = sharks[0].position;
		Host.Run(0.5f);
		Assert.Equal(fled, sharks[0].position);
		Host.Run(0.6f);
		Assert.False(GameObject.Find("SharkBunch"));
	}

	[Fact]
	public void TreasuresTakeDistinctSpawnPointsAndEachFoundCounts()
	{
		// The level is loaded once without Play to record the spawn-point positions, because after
		// Play the spawn points no longer exist.
		Application.LoadLevel("TreasureHunter");
		Vector3[] points = Object.FindObjectsOfType(typeof(TreasureSpawnPoint)).Select(p => ((Component)p).transform.position).ToArray();
		Play();
		Transform[] treasures = Treasures();
		Assert.Equal(4, treasures.Length);
		Assert.Equal(4, treasures.Select(t => t.position).Distinct().Count());
		Assert.All(treasures, t => Assert.Contains(t.position, points));
		Assert.Empty(Object.FindObjectsOfType(typeof(TreasureSpawnPoint)));
		Assert.Equal(4, Find("Radar").Cast<Transform>().Count(t => t.name.StartsWith("marker_")));

		bool all = false;
		Messenger.AddListener(TreasureHunterEvents.EVENT_FOUND_ALL_TREASURES, () => all = true);
		// After 10 s the screen shows Air 50; once all four treasures are collected it shows Air
		// 60.
		Host.Run(10);
		Assert.Contains("Air 50", Host.ScreenText());
		foreach (Transform t in treasures)
		{
			Assert.False(all);
			Put(t.position.x, t.position.y, t.position.z);
			Host.Frame();
			// Unity's bool conversion on a destroyed object makes this assert that each treasure
			// is gone one frame after the submarine reaches it, before the found-all event fires.
			Assert.False(t);
		}
		Assert.Equal(4, Object.FindObjectOfType<TreasureSpawnPoints>().TreasuresCollected);
		Assert.True(all);
		Assert.DoesNotContain(Find("Radar").Cast<Transform>(), t => t.name.StartsWith("marker_"));
		Assert.Contains("Air 60", Host.ScreenText());
	}

	[Fact]
	public void RadarPlacesMarkersAroundThePlayerAndBeepsFasterWhenClose()
	{
		Play();
		Transform[] treasures = Treasures();
		Transform radar = Find("Radar");
		Vector3 near = treasures[0].position, far = treasures[1].position;
		// From 50 units due south, the near treasure's marker sits at (0,50,0) in white. The far
		// one is clamped to a rim of 100 along its horizontal direction, with world x,z mapped to
		// marker x,y, in gray.
		Put(near.x, 50, near.z - 50);
		Host.Frame();
		UISprite white = radar.Find("marker_0").GetComponent<UISprite>(), gray = radar.Find("marker_1").GetComponent<UISprite>();
		Assert.Equal(new Vector3(0, 50, 0), white.transform.localPosition);
		Assert.Equal(Color.white, new Color(white.color.r, white.color.g, white.color.b));
		Vector3 rim = far - sub.transform.position;
		rim = new Vector3(rim.x, 0, rim.z).normalized * 100;
		Assert.Equal(new Vector3(rim.x, rim.z, 0), gray.transform.localPosition);
		Assert.Equal(Color.gray, new Color(gray.color.r, gray.color.g, gray.color.b));

		// Calling UpdateTreasures again must leave four markers, not add a second set.
		radar.GetComponent<RadarUI>().UpdateTreasures(sub.transform);
		Assert.Equal(4, radar.Cast<Transform>().Count(t => t.name.StartsWith("marker_")));

		int beeps = Beeps();
		// At 10 units from a treasure, 6 beeps are expected in 3 s; far away, only 2 in 4 s.
		Put(near.x, 50, near.z - 10);
		Host.Run(3);
		Assert.Equal(6, Beeps() - beeps);
		beeps = Beeps();
		Put(-500, 50, -500);
		Host.Run(4);
		Assert.Equal(2, Beeps() - beeps);
	}

	[Fact]
	public void IntroThenAWinPaysStudsForTheTimeLeft()
	{
		// Before the intro ends, the submarine, its input and the air meter are all off; the
		// second Play reloads and waits them on.
		Play(false);
		Assert.False(sub.enabled || sub.InputEnable || air.started);
		Play();
		Assert.True(sub.enabled && sub.InputEnable && air.started);
		int studs = User.instance.GetStuds();
		// A win after 40 s pays 210 studs, logs it, stops the engine, sets drag to 1 and stops the
		// air meter.
		Host.Run(40);
		Messenger.Broadcast(TreasureHunterEvents.EVENT_FOUND_ALL_TREASURES);
		Assert.Equal(studs + 210, User.instance.GetStuds());
		Assert.True(Logged("Level won after 40.00 s: 210 studs"));
		Assert.Equal(0, sub.enginePower);
		Assert.Equal(1, sub.rigidbody.drag);
		Assert.False(air.started);
	}

	[Fact]
	public void RunningOutOfAirLosesOnce()
	{
		Play();
		int studs = User.instance.GetStuds();
		// No loss at 59.9 s, exactly one Out of air afterwards, and a later found-all broadcast
		// pays nothing and logs no win.
		Host.Run(59.9f);
		Assert.False(Logged("Out of air"));
		Host.Run(5);
		Assert.Equal(1, Host.Logs.Count(l => l == "Out of air"));
		Assert.True(Logged("Level lost after 60.00 s: 0 studs"));
		Assert.Equal(studs, User.instance.GetStuds());
		Assert.False(air.started);
		Assert.Equal(1, sub.rigidbody.drag);
		Messenger.Broadcast(TreasureHunterEvents.EVENT_FOUND_ALL_TREASURES);
		Assert.False(Logged("Level won"));
		Assert.Equal(studs, User.instance.GetStuds());
	}

	[Fact]
	public void CloudsStayOverThePlayerAtTheirHeight()
	{
		Play();
		Host.Axis("Horizontal", 1);
		Host.Run(2);
		Vector3 p = sub.transform.position, c = Find("Clouds").position;
		// The clouds must sit at height 120 directly above the submarine's x and z after it has
		// turned.
		Assert.Equal(new Vector3(p.x, 120, p.z), c);
	}
}
