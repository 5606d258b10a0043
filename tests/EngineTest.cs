using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from an empty engine with the example's scenes registered.
/// </summary>
public abstract class EngineTest
{
	protected EngineTest()
	{
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Host.Reset();
		Scenes.RegisterAll();
	}

	protected static bool Logged(string text) { return Host.Logs.Any(l => l.Contains(text)); }
}
