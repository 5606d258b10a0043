using Lorrorio.Unity.BuildTools.Runtime;
using Lorrorio.Unity.Debugger;
using UnityEngine;

public static partial class Scenes
{
	// The version label as a scene carries it, with the console's input: "command <line>" and "button <path>".
	static void RegisterBuildInfo()
	{
		Verbs["command"] = a => CommandLine.Execute(a);
		Verbs["button"] = a => CommandPanel.Press(a);
		Host.RegisterScene("BuildInfo", () =>
		{
			new GameObject("UIVersion").AddComponent<UIVersion>();
		});
	}
}
