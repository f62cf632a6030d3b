/*
 * Checks that a new profile gets a generated Commander name, boot sequence 1, subs 1 to 3, 100
 * torpedoes and 5000 gold. It then checks that a second start on the same preferences file reads
 * back the name and the gold saved by savePlayerPrefs.
 */
using Example;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class ProfileTests
	{
		[Fact]
		public void NewProfileNamesACommanderAndTheNextRunReadsItBack()
		{
			string prefs = Play.NewPrefs();
			Host host = Play.Start("menu2", "editor", prefs);
			host.Step();
			aa profile = aa.instance;
			Assert.Matches("^Commander-[A-Z]{2}[0-9]{2}$", profile.ppplayerName);
			Assert.Equal(1, profile.bootsequence);
			Assert.Equal("123", profile.ppsubsUnlocked);
			Assert.Equal(100, profile.ppsub1_torp1);
			Assert.Equal(5000, profile.ppgold);
			profile.ppgold = 1234;
			profile.savePlayerPrefs();
			string name = profile.ppplayerName;

			host = Play.Start("menu2", "editor", prefs);
			host.Step();
			Assert.Equal(name, aa.instance.ppplayerName);
			Assert.Equal(1234, aa.instance.ppgold);
			Play.NoErrors();
		}
	}
}
