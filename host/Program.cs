// Console start of the game: `dotnet run --project host -- [frames] [--prefs <file>] [--map-editor <name>]`.
// With a frame limit it runs that many frames back to back; without one it runs at game speed until stopped.
// `--map-editor <name>` starts the map editor's scene instead, saving the map as the island <name>.
using System;

namespace Host
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			int frames = -1;
			string prefs = null;
			string map = null;
			for (int i = 0; i < args.Length; i++)
			{
				if (args[i] == "--prefs" && i + 1 < args.Length)
					prefs = args[++i];
				else if (args[i] == "--map-editor" && i + 1 < args.Length)
					map = args[++i];
				else if (!int.TryParse(args[i], out frames))
				{
					Console.Error.WriteLine("usage: Host [frames] [--prefs <file>] [--map-editor <name>]");
					return 2;
				}
			}
			GameHost host = new GameHost(prefs) { MapName = map };
			host.RealTime = frames < 0;
			Console.WriteLine("[host] prefs: " + host.PrefsPath);
			bool stop = false;
			Console.CancelKeyPress += (sender, e) =>
			{
				e.Cancel = true;
				stop = true;
			};
			host.Boot(frames, () => stop, map == null ? GameHost.LoaderScene : GameHost.MapEditorScene);
			UnityEngine.EngineLoop.Quit();
			Console.WriteLine("[host] " + host.Frames + " frames; island live: " + host.IslandLive);
			return host.IslandLive || map != null ? 0 : 1;
		}
	}
}
