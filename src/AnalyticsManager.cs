#define LOGGING_INFO
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The game's analytics front. No analytics service is here, so each event is written to the log.
/// </summary>
public class AnalyticsManager
{
	public static readonly AnalyticsManager instance = new AnalyticsManager();

	//----------------
	// PUBLIC METHODS
	//----------------
	public void LogEvent(Dictionary<string, string> parameters)
	{
		Debug.Log("Analytics event: " + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)));
	}
}
