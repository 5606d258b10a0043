#define LOGGING_INFO
using System.Collections;
using UnityEngine;

public enum JobType { Police }

public class Scoring
{
}

/// <summary>
/// Game time counted while running, summed in double so whole frames add up to whole seconds.
/// </summary>
public class GameTimer
{
	public bool running;
	
	private double m_elapsed;
	
	public float elapsed { get { return (float)m_elapsed; } }
	
	public void Tick(float deltaTime)
	{
		if(running) m_elapsed += deltaTime;
	}
}

public class StudCounter
{
	public int studs;
	
	public void AddStuds(int amount)
	{
		studs += amount;
	}
}

/// <summary>
/// Runs a minigame level: the intro, then the timer until "CompleteLevel" reports a win or a loss. The
/// studs counted then go to the player.
/// </summary>
public abstract class MinigameController : MonoBehaviour
{
	//----------------
	// PUBLIC VARIABLES
	//----------------
	public float introDuration = 3;
	
	//----------------
	// PRIVATE VARIABLES
	//----------------
	private GameTimer m_timer = new GameTimer();
	
	public abstract JobType type { get; }
	
	//----------------
	// PROTECTED METHODS
	//----------------
	protected virtual void Awake()
	{
		Messenger<bool>.AddListener("CompleteLevel", OnCompleteLevel);
	}
	
	protected virtual void OnDestroy()
	{
		Messenger<bool>.RemoveListener("CompleteLevel", OnCompleteLevel);
	}
	
	protected abstract void CalculateScore(Scoring scoring, GameTimer timer, bool win);
	
	protected abstract void CalculateStuds(StudCounter counter, GameTimer timer, bool win);
	
	protected abstract void Teardown();
	
	//----------------
	// PRIVATE METHODS
	//----------------
	// The level scene is loaded from Awake, so it exists from Start on.
	private void Start()
	{
		StartCoroutine("Intro");
	}
	
	private IEnumerator Intro()
	{
		Debug.Log("Intro begins");
		
		Messenger.Broadcast("BeginIntro");
		
		yield return new WaitForSeconds(introDuration);
		
		Messenger.Broadcast("CompleteIntro");
		
		m_timer.running = true;
		
		Debug.Log("Level started");
	}
	
	private void Update()
	{
		m_timer.Tick(Time.deltaTime);
	}
	
	private void OnCompleteLevel(bool win)
	{
		// Only a running level ends, and only once.
		if(!m_timer.running) return;
		
		m_timer.running = false;
		
		Teardown();
		
		StudCounter counter = new StudCounter();
		
		CalculateScore(new Scoring(), m_timer, win);
		
		CalculateStuds(counter, m_timer, win);
		
		User.instance.AddStuds(counter.studs);
		
		Debug.Log((win ? "Level won" : "Level lost") + " after " + m_timer.elapsed.ToString("0.00") + " s: " + counter.studs + " studs, " + User.instance.GetStuds() + " in all");
	}
}
