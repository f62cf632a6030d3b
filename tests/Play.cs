// Test helpers: each test starts the example's scenes on a fresh engine with its own player preferences file.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Example;
using Soomla.Store;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	static class Play
	{
		/// <summary>A store market that pays every purchase.</summary>
		public class PayingMarket : IMarket { public bool Purchase(PurchasableVirtualItem item) { return true; } }

		public static string NewPrefs() { return Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".txt"); }

		/// <summary>Starts a scene as the example does; prefs null gives the test an empty profile of its own.</summary>
		public static Host Start(string scene = "menu2", string platform = "editor", string prefs = null)
		{
			Engine.Echo = false;
			return Host.Start(scene, platform, prefs ?? NewPrefs());
		}

		public static void NoErrors() { Assert.Empty(Engine.Errors); }

		/// <summary>A solo round (terrain2, as from a saved profile) run for seconds, with the player's sub spawned.</summary>
		public static Host Round(string platform = "editor", string prefs = null, float seconds = 3f)
		{
			Host host = Start("terrain2", platform, prefs);
			host.Wait(seconds);
			Assert.NotNull(PlayerManager.instance.player);
			return host;
		}

		/// <summary>Whether the object NAME is on screen (Find sees active objects only).</summary>
		public static bool On(string name) { return GameObject.Find(name) != null; }

		public static bool Playing(string clip) { return Engine.Active<AudioSource>().Any(a => a.clip != null && a.clip.name == clip && a.isPlaying); }

		/// <summary>Starts the Photon server stand-in in-process on a free port and points PHOTON_SERVER at it, until disposed.</summary>
		public static IDisposable Server()
		{
			string before = Environment.GetEnvironmentVariable("PHOTON_SERVER");
			Environment.SetEnvironmentVariable("PHOTON_SERVER", "127.0.0.1:" + PhotonServer.LoopbackServer.Start(0).Port);
			return new Undo(() => { PhotonServer.LoopbackServer.Stop(); Environment.SetEnvironmentVariable("PHOTON_SERVER", before); });
		}
		sealed class Undo : IDisposable { readonly Action undo; public Undo(Action a) { undo = a; } public void Dispose() { undo(); } }

		/// <summary>Steps the in-process game, sleeping a little between frames so network events arrive, until done holds
		/// (at most frames frames); returns done().</summary>
		public static bool Until(Host host, Func<bool> done, int frames = 3000)
		{
			for (int i = 0; i < frames && !done(); i++) { host?.Step(); Thread.Sleep(1); }
			return done();
		}
	}

	/// <summary>A second player: the example in its own process (`dotnet Example.dll --fast`), reading commands from its
	/// standard input and reaching the server at PHOTON_SERVER.</summary>
	sealed class Peer : IDisposable
	{
		readonly Process process;
		readonly StringBuilder output = new StringBuilder();
		int shows;

		public Peer(string scene = "menu2")
		{
			var start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Example.dll") + "\" --fast --scene " + scene + " --prefs \"" + Play.NewPrefs() + "\"")
				{ RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false };
			process = Process.Start(start);
			process.OutputDataReceived += (s, e) => { if (e.Data != null) lock (output) { output.Append(e.Data).Append('\n'); if (e.Data.StartsWith("scene ")) shows++; } };
			process.BeginOutputReadLine();
		}

		public string Output { get { lock (output) return output.ToString(); } }

		/// <summary>Runs the commands (one a line) and a show, stepping host meanwhile, and returns what that show printed.</summary>
		public string Do(Host host, string commands)
		{
			int before;
			lock (output) before = shows;
			process.StandardInput.WriteLine(commands + "\nshow\nshow");	// the second show's first line closes the first
			process.StandardInput.Flush();
			Assert.True(Play.Until(host, () => { lock (output) return shows >= before + 2; }, 100000), "the second player did not answer");
			string text = Output;
			int last = text.LastIndexOf("\nscene ", StringComparison.Ordinal);
			int first = text.LastIndexOf("\nscene ", last - 1, StringComparison.Ordinal);
			return text.Substring(first + 1, last - first);
		}

		/// <summary>Runs wait commands on the peer until it prints text (network replies take wall time: 30 s at most).</summary>
		public void Await(Host host, string text)
		{
			for (var clock = Stopwatch.StartNew(); clock.Elapsed.TotalSeconds < 30 && !Output.Contains(text);) Do(host, "wait 0.25");
			Assert.Contains(text, Output);
		}

		public void Dispose()
		{
			try { process.StandardInput.Close(); if (!process.WaitForExit(5000)) process.Kill(); } catch (Exception) { }
			process.Dispose();
		}
	}
}
