/*
 * Runs the treasure hunt as a minigame. Awake loads the level additively and subscribes to intro
 * and outcome messages before base setup. The intro freezes the submarine, and the end of the
 * intro restores control and starts the air meter. Running out of air broadcasts CompleteLevel as
 * a loss, and finding every treasure broadcasts it as a win. Studs reward leftover time, and
 * Teardown stops control, thrust and the air meter.
 */
using UnityEngine;

public class TreasureHunterMinigameController : MinigameController
{
	//----------------
	// PUBLIC VARIABLES
	//----------------
	public int baseTimeLevelInMilliseconds = 100000;
	public float scoringMultiplier = 0.1f;
	public float studMultiplier = 3.5f;
	
	public override JobType type { get { return JobType.Police; } }
	
	//----------------
	// PROTECTED METHODS
	//----------------	
	protected override void Awake()
	{
		Application.LoadLevelAdditive("TreasureHunter_Web");
		
		Messenger.AddListener("BeginIntro", OnBeginIntro);
		
		Messenger.AddListener("CompleteIntro", OnCompleteIntro);
		
		Messenger.AddListener(TreasureHunterEvents.EVENT_AIR_EMPTY, OnEmptyAir);
		
		Messenger.AddListener(TreasureHunterEvents.EVENT_FOUND_ALL_TREASURES, OnFoundAllTreasure);
		
		base.Awake();	
	}
	
	void OnBeginIntro()
	{
		GameObject player = GameObject.FindGameObjectWithTag("Player");
		
		if(player)
		{
			player.GetComponent<PhysicSubmarine>().enabled = false;
		}
		
		if(player)
		{
			player.GetComponent<PhysicSubmarine>().InputEnable = false;
		}
	}
	
	void OnCompleteIntro()
	{
		GameObject player = GameObject.FindGameObjectWithTag("Player");
		
		if(player)
		{
			player.GetComponent<PhysicSubmarine>().enabled = true;
		}
		
		if(player)
		{
			player.GetComponent<PhysicSubmarine>().InputEnable = true;
		}
		
		AirMeter air = FindObjectOfType(typeof(AirMeter)) as AirMeter;
		
		if(air)
		{
			air.started = true;
		}
	}
	
	void OnEmptyAir()
	{
		Messenger<bool>.Broadcast("CompleteLevel", false, MessengerMode.DONT_REQUIRE_LISTENER);
	}
	
	void OnFoundAllTreasure()
	{
		Messenger<bool>.Broadcast("CompleteLevel", true, MessengerMode.DONT_REQUIRE_LISTENER);
	}
	
	protected override void CalculateScore(Scoring scoring, GameTimer timer, bool win)
	{
	}
	
	protected override void CalculateStuds(StudCounter counter, GameTimer timer, bool win)
	{		
		if (win)
		{
			int remainingTime = baseTimeLevelInMilliseconds / 1000;
			
			// baseTimeLevelInMilliseconds of 100000 gives 100. An elapsed value of 40 leaves 60
			// studs, which times 3.5 is 210, and an elapsed value past 100 clamps to 0.
			int studs = (int)(Mathf.Clamp(remainingTime - timer.elapsed, 0, remainingTime));
				
			// The int cast drops fractions, so 61 × 3.5 = 213.5 becomes 213.
			counter.AddStuds((int)(studs * studMultiplier));
		}
		
	}
	
	protected override void Teardown()
	{
		GameObject player = GameObject.FindGameObjectWithTag("Player");
		
		if(player)
		{
			player.GetComponent<PhysicSubmarine>().InputEnable = false;
		}
		
		PhysicsVehicleBase submarine = FindObjectOfType(typeof(PhysicsVehicleBase)) as PhysicsVehicleBase;
		
		if(submarine)
		{
			submarine.enginePower = 0;
		
			// Zero power plus drag lets the submarine coast to a stop instead of halting at once.
			submarine.gameObject.rigidbody.drag = 1;
		}
		
		AirMeter air = FindObjectOfType(typeof(AirMeter)) as AirMeter;
		
		if(air)
		{
			air.started = false;
		}
	}
	
	protected override void OnDestroy()
	{
		// Removes the four listeners registered in Awake, so a destroyed controller is no longer
		// called.
		Messenger.RemoveListener("BeginIntro", OnBeginIntro);
		
		Messenger.RemoveListener("CompleteIntro", OnCompleteIntro);
		
		Messenger.RemoveListener(TreasureHunterEvents.EVENT_AIR_EMPTY, OnEmptyAir);
		
		Messenger.RemoveListener(TreasureHunterEvents.EVENT_FOUND_ALL_TREASURES, OnFoundAllTreasure);
		
		base.OnDestroy();
	}
}
