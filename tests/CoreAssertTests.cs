/*
 * Checks that CoreAssert.Warning logs only when its condition is false, using "Assertion failed"
 * when no message is given, and never pauses the host. It also checks that a failed Fatal logs an
 * error and pauses the host, so a later frame leaves the frame count where it was.
 */
#define ASSERT_ENABLED
using UnityEngine;
using Xunit;

public class CoreAssertTests : EngineTest
{
	[Fact]
	public void WarningLogsOnlyAFalseCondition()
	{
		CoreAssert.Warning(true, "fine");
		CoreAssert.Warning(true);
		Assert.Empty(Host.Logs);

		CoreAssert.Warning(false, "low air");
		CoreAssert.Warning(false);
		CoreAssert.Warning(false, new GameObject("ctx"));
		Assert.Equal(new[] { "Warning: low air", "Warning: Assertion failed", "Warning: Assertion failed" }, Host.Logs);
		Assert.False(Host.Paused);
	}

	[Fact]
	public void FatalLogsAndPausesTheHost()
	{
		CoreAssert.Fatal(true, "fine");
		Assert.Empty(Host.Logs);
		Assert.False(Host.Paused);

		CoreAssert.Fatal(false, "broken");
		Assert.Equal(new[] { "Error: Fatal: broken" }, Host.Logs);
		Assert.True(Host.Paused);

		int frame = Time.frameCount;
		Host.Frame();
		Assert.Equal(frame, Time.frameCount);
	}
}
