// Test helpers: each test starts the example's scenes on a fresh engine with its own player preferences file.
using System;
using System.IO;
using Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	static class Play
	{
		public static string NewPrefs() { return Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".txt"); }

		/// <summary>Starts a scene as the example does; prefs null gives the test an empty profile of its own.</summary>
		public static Host Start(string scene = "menu2", string platform = "editor", string prefs = null)
		{
			Engine.Echo = false;
			return Host.Start(scene, platform, prefs ?? NewPrefs());
		}

		public static void NoErrors() { Assert.Empty(Engine.Errors); }
	}
}
