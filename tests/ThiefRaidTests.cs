/*
 * Drives the ThiefRaid level through the engine host and checks how fleeing and wandering agents,
 * the object dropper and the obstacle bridges behave. Each test calls Load to get a fresh level,
 * then moves named objects with Put or edits their components. It then advances simulated time
 * with Host.Run or Host.Frame and asserts on positions, components and logged audio and animation
 * lines. The helpers look each object up by name on every call, so they always reach the objects
 * of the level that is currently loaded. An object counts as mid-crossing while it carries a
 * TweenObstacleBridge component.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ThiefRaidTests : EngineTest
{
	/// <summary>
	/// Counts each CreateObject message it receives; attached to the Bridge, its count shows how
	/// many times a crossing sent that message there.
	/// </summary>
	class Receiver : MonoBehaviour { public int count; void CreateObject() { count++; } }

	static GameObject Go(string name) { return GameObject.Find(name); }
	static Vector3 At(string name) { return Go(name).transform.position; }
	static bool Crossing(string name) { return Go(name).GetComponent<TweenObstacleBridge>() != null; }
	static bool InputOn() { return Go("Player").GetComponent<CharacterMovement>().inputEnabled; }
	/// <summary>
	/// Collects every SphereCollider in the scene tagged Blocker; the dropper tests count these to
	/// know how many drops are alive.
	/// </summary>
	static SphereCollider[] Blockers() { return Object.FindObjectsOfType(typeof(SphereCollider)).Cast<SphereCollider>().Where(c => c.CompareTag("Blocker")).ToArray(); }

	/// <summary>
	/// Resets the host before registering scenes and loading, so state from an earlier test does
	/// not carry into this one.
	/// </summary>
	static void Load()
	{
		Host.Reset();
		Scenes.RegisterAll();
		Application.LoadLevel("ThiefRaid");
	}

	/// <summary>
	/// Places the object on the ground plane (y 0); setting forward also sets its rotation, which
	/// the bridge tests rely on for facing.
	/// </summary>
	static void Put(string name, float x, float z, Vector3 forward)
	{
		Go(name).transform.position = new Vector3(x, 0, z);
		Go(name).transform.forward = forward;
	}

	[Fact]
	public void Flee_RunnersKeepAwayFromTheMenace()
	{
		Load();
		// Thief1 is taken as 6 from the origin because it starts at (0,0,6); each runner must end
		// more than 3 units farther out after 2 s.
		float[] before = { 6, At("Thief2").magnitude, At("Thief3").magnitude };
		Host.Run(2);
		Assert.All(new[] { 1, 2, 3 }, i => Assert.True(At("Thief" + i).magnitude > before[i - 1] + 3));
	}

	[Fact]
	public void Flee_StaysWithoutAMenaceOrWithMovementOff()
	{
		Load();
		// A null menace and disabled movement each keep a runner at its start point, (0,0,6) and
		// (4,0,9); re-enabling movement lets Thief2 move again within 1 s.
		Go("Thief1").GetComponent<NavAgentFlee>().menace = null;
		Go("Thief2").SendMessage("OnSetMovementEnabled", false);
		Host.Run(2);
		Assert.Equal(new Vector3(0, 0, 6), At("Thief1"));
		Assert.Equal(new Vector3(4, 0, 9), At("Thief2"));
		Go("Thief2").SendMessage("OnSetMovementEnabled", true);
		Host.Run(1);
		Assert.NotEqual(new Vector3(4, 0, 9), At("Thief2"));
	}

	[Fact]
	public void Flee_StandingStillFiveSecondsBacksOffForFiveThenFleesAgain()
	{
		Load();
		Vector3 back = -Vector3.forward;
		// Thief3 faces -z at z 30 and cannot move for 5.5 s. After speed returns, it must back
		// along +z past 36 while still facing -z, then turn once the five-second back-off ends.
		Put("Thief3", 0, 30, back);
		Go("Thief3").GetComponent<NavMeshAgent>().speed = 0;
		Host.Run(5.5f);
		Go("Thief3").GetComponent<NavMeshAgent>().speed = 3.5f;
		Host.Run(2);
		Assert.True(At("Thief3").z > 36 && Go("Thief3").transform.forward == back);
		Host.Run(3);
		Assert.NotEqual(back, Go("Thief3").transform.forward);
	}

	/// <summary>
	/// Puts Thief1 at (6,-2) facing +x toward a bridge at x 10 and height bridgeHeight, then
	/// returns its z after 0.3 s, so two weights can be compared.
	/// </summary>
	static float BridgePull(float weight, float bridgeHeight)
	{
		Load();
		Go("Bridge").transform.position = new Vector3(10, bridgeHeight, 0);
		Put("Thief1", 6, -2, Vector3.right);
		Go("Thief1").GetComponent<NavAgentFlee>().bridgeForceWeight = weight;
		Host.Run(0.3f);
		return At("Thief1").z;
	}

	[Fact]
	public void Flee_ABridgeAheadAtItsLevelDrawsTheRunner()
	{
		// At ground level a weight of 5 must pull the runner more than 0.3 farther in z than
		// weight 0; with the bridge raised to 3, the weight changes nothing.
		Assert.True(BridgePull(5, 0) > BridgePull(0, 0) + 0.3f);
		Assert.Equal(BridgePull(0, 3), BridgePull(5, 3));
	}

	[Fact]
	public void Wander_PausesAndResumesEveryWaitingTime()
	{
		Load();
		NavAgentWander walker = Go("Walker1").GetComponent<NavAgentWander>();
		NavMeshAgent agent = Go("Walker1").GetComponent<NavMeshAgent>();
		// With both bounds at 1, every wait lasts exactly 1 s, so the timeline is fixed: the
		// walker is still at its start at 0.9 s.
		walker.minWaiting = walker.maxWaiting = 1;
		Host.Run(0.9f);
		Assert.Equal(new Vector3(-20, 0, -20), At("Walker1"));
		Vector3[] v = new Vector3[8];
		// Samples velocity at 1.3, 1.8, 2.3 … 4.8 s. Moving at 1.3 and 1.8 with a change of
		// heading, stopped at 2.3 and 2.8, moving at 3.3, and stopped again at 4.3 and 4.8.
		for (int i = 0; i < 8; i++) { Host.Run(i == 0 ? 0.4f : 0.5f); v[i] = agent.velocity; }
		Assert.True(Vector3.Angle(v[0], v[1]) > 5 && v[0].magnitude > 3 && v[4].magnitude > 3);
		Assert.All(new[] { v[2], v[3], v[6], v[7] }, pause => Assert.Equal(Vector3.zero, pause));
	}

	[Fact]
	public void Dropper_DropsEachRandomDistanceOutsideBlockersUntilTheLimit()
	{
		Load();
		Go("Player").GetComponent<ObjectDropper>().maxDrops = 3;
		// Walks the player 0.2 per frame along -z, 40 units over 200 frames, leaving room for
		// several drops.
		for (int i = 0; i < 200; i++) { Go("Player").transform.position = new Vector3(0, 0, -0.2f * i); Host.Frame(); }
		SphereCollider[] blockers = Blockers();
		Assert.Equal(3, blockers.Length);
		// Starting from 50, three drops leave 47. After a blocker is destroyed, a fourth drop is
		// allowed, giving 46, while the live count stays at 3.
		Assert.Equal(47, Go("Player").GetComponent<ObjectDropper>().DropperLeft);
		for (int i = 0; i < 3; i++)
		{
			Assert.True(blockers[i].isTrigger && blockers[i].radius >= 5 && blockers[i].radius <= 10);
			Assert.Equal("GrayArea(Clone)", blockers[i].transform.parent.name);
			// Each drop lies farther from the previous one than that one's radius, so it lands
			// outside it.
			if (i > 0) Assert.True(Vector3.Distance(blockers[i].transform.position, blockers[i - 1].transform.position) > blockers[i - 1].radius);
		}
		Object.Destroy(blockers[0].transform.parent.gameObject);
		for (int i = 200; i < 300; i++) { Go("Player").transform.position = new Vector3(0, 0, -0.2f * i); Host.Frame(); }
		Assert.Equal(3, Blockers().Length);
		Assert.Equal(46, Go("Player").GetComponent<ObjectDropper>().DropperLeft);
	}

	[Fact]
	public void Dropper_ADestroyedBlockerItIsInNoLongerHoldsItBack()
	{
		Load();
		Host.Run(0.1f);
		// Alternates the player between x 3 and x 0, ending at x 3. Staying inside the one
		// blocker, it makes no second drop until that blocker is destroyed; the new drop then
		// appears at x 3.
		for (int i = 1; i <= 5; i++) { Go("Player").transform.position = new Vector3(3 * (i % 2), 0, 0); Host.Frame(); }
		Assert.Single(Blockers());
		Object.Destroy(Blockers()[0].transform.parent.gameObject);
		Host.Run(0.1f);
		Assert.Single(Blockers());
		Assert.Equal(3, Blockers()[0].transform.position.x, 3);
	}

	[Fact]
	public void Bridge_CarriesThePlayerWithInputOffAndAgain()
	{
		Load();
		Receiver receiver = Go("Bridge").AddComponent<Receiver>();
		// Two crossings from x 8.5 facing +x check that the bridge can be reused. Each keeps input
		// off while crossing, sends one CreateObject, ends at (16,0,0) after 1.2 s and restores
		// input.
		for (int crossing = 1; crossing <= 2; crossing++)
		{
			Put("Player", 8.5f, 0, Vector3.right);
			Host.Run(0.1f);
			Assert.True(Crossing("Player") && !InputOn());
			Assert.Equal(crossing, receiver.count);
			Host.Run(1.1f);
			Assert.Equal(new Vector3(16, 0, 0), At("Player"));
			Assert.True(!Crossing("Player") && InputOn());
		}
		Assert.Equal(2, Host.Logs.Count(l => l == "[audio] Audio plays dodge"));
	}

	[Fact]
	public void Bridge_TakesEnemiesButNotAPlayerFacingAwayOrWithInputOff()
	{
		Load();
		// A player turned 60° away from the bridge is not taken, but an enemy is, with
		// NavAgentFlee disabled during the crossing. Input turned off also blocks the player.
		Put("Player", 8.5f, 0, Quaternion.AngleAxis(60, Vector3.up) * Vector3.right);
		Put("Thief1", 10, 1, Vector3.right);
		Host.Run(0.1f);
		Assert.False(Crossing("Player"));
		Assert.True(Crossing("Thief1") && !Go("Thief1").GetComponent<NavAgentFlee>().enabled);
		Host.Run(1.1f);
		Assert.Equal(16, At("Thief1").x, 2);
		Assert.True(!Crossing("Thief1") && Go("Thief1").GetComponent<NavAgentFlee>().enabled);
		Go("Player").GetComponent<CharacterMovement>().inputEnabled = false;
		Put("Player", 8.5f, 0, Vector3.right);
		Host.Run(0.1f);
		Assert.False(Crossing("Player"));
	}

	/// <summary>
	/// Maps each animation type to the one audio clip its crossing plays; both slide types share
	/// the same clip.
	/// </summary>
	[Theory]
	[InlineData(TweenAnimationType.Jump, "jump")]
	[InlineData(TweenAnimationType.PoleJump, "pole_slide")]
	[InlineData(TweenAnimationType.Roll, "dodge")]
	[InlineData(TweenAnimationType.SlideOverBack, "slide")]
	[InlineData(TweenAnimationType.SlideOverBelly, "slide")]
	public void Bridge_SoundFollowsTheAnimationType(TweenAnimationType type, string clip)
	{
		Load();
		Go("Bridge").GetComponent<ObstacleBridge>().animationType = type;
		Put("Player", 8.5f, 0, Vector3.right);
		Host.Run(0.1f);
		Assert.Equal(new[] { "[audio] Audio plays " + clip }, Host.Logs.Where(l => l.StartsWith("[audio]")));
	}

	[Fact]
	public void Bridge_ParticleGravityFollowsDistanceAndMisalignment()
	{
		Load();
		// Three samples pin the expected dust gravity: 0.5 far off at x 20, 0 at (10,3) facing +x,
		// and 1 at the same spot facing +z.
		ParticleSystem dust = Go("Dust").GetComponent<ParticleSystem>();
		Put("Player", 20, 0, Vector3.right);
		Host.Frame();
		Assert.Equal(0.5f, dust.gravityModifier, 3);
		Put("Player", 10, 3, Vector3.right);
		Host.Frame();
		Assert.Equal(0, dust.gravityModifier, 3);
		Put("Player", 10, 3, Vector3.forward);
		Host.Frame();
		Assert.Equal(1, dust.gravityModifier, 3);
	}

	[Fact]
	public void Crossing_AnimatesTheTypeOrTheFirstNodesTrigger()
	{
		// The +x crossing logs its type's bool (Roll) set and cleared; the -x crossing starts by
		// logging Grab.
		Load();
		Put("Player", 8.5f, 0, Vector3.right);
		Host.Run(1.2f);
		Put("Player", -8.5f, 0, Vector3.left);
		Host.Run(0.1f);
		Assert.Equal(new[] { "[anim] PlayerModel Roll = True", "[anim] PlayerModel Roll = False", "[anim] PlayerModel Grab = True" }, Host.Logs.Where(l => l.StartsWith("[anim]")));
	}

	[Fact]
	public void Pole_SetsEachNodesBoolInTurnHoldingItsLoopTime()
	{
		Load();
		Put("Player", -8.5f, 0, Vector3.left);
		Host.Run(0.5f);
		Assert.True(Logged("[audio] Audio plays pole_slide") && Logged("Swing = True") && !InputOn());
		Host.Run(0.8f);
		Assert.False(Logged("Land = True"));
		Host.Run(0.3f);
		Assert.True(Logged("Swing = False") && Logged("Land = True") && !InputOn());
		Host.Run(0.4f);
		Assert.Equal(new Vector3(-15, 0, 0), At("Player"));
		Assert.True(InputOn() && Go("Player").GetComponent<PoleTweenObstacleBridge>());
		Host.Run(0.6f);
		Assert.True(Logged("Land = False") && !Crossing("Player"));
		Put("Player", -8.5f, 0, Vector3.left);
		Host.Run(0.1f);
		Assert.True(Crossing("Player"));
	}
}
