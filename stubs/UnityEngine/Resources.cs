// Stand-in for the engine: Resources.Load of text assets, read from the Resources folder shipped with the main code
// (named as the engine names them: the path without the last extension), and TextAsset.
using System;
using System.IO;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public string text { get; internal set; } = "";
	}

	public static class Resources
	{
		public static T Load<T>(string path) where T : Object
		{
			string folder = Path.Combine(Host.ResourcesFolder, Path.GetDirectoryName(path));
			if (!Directory.Exists(folder)) return null;
			foreach (string file in Directory.GetFiles(folder))
				if (Path.GetFileNameWithoutExtension(file) == Path.GetFileName(path))
					return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) } as T;
			return null;
		}
	}

	public static partial class Host
	{
		// Where Resources.Load looks: the Resources folder beside the program, unless set.
		public static string ResourcesFolder = Path.Combine(AppContext.BaseDirectory, "Resources");
	}
}
