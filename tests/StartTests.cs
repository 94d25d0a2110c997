/*
 * Checks start-up against the saved keys passed at launch. An older saved version wipes the saved
 * treasure states and view position before the intro fades, and the version is then rewritten. A
 * launch seeded with the current version keeps them.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void ANewVersionClearsSavedProgressOnceThenTheIntroFadesAndTheGameIsReady()
	{
		using Game game = new Game("s\tversion\t0.9", "s\tStateTreasures0\t1,1,0,0", "s\tInitPosWorld\t0.5,0.25");
		game.Do("wait 1");
		Assert.Equal(1, Engine.currentScene);
		// The saved list keeps its four entries but every state is reset to 0, so treasure A0
		// reads as not found.
		Assert.Equal("0,0,0,0", PlayerPrefs.GetString("StateTreasures0"));
		Assert.False(TreasuresManager.Instance.statesTreasuresA[0]);
		Assert.Equal(Vector2.zero, World.Instance.showPositionInWorld);
		Assert.Contains("alpha 1", game.Do("screen IntroTitle"));
		game.Do("wait 2.5");
		Assert.True(MenuIntro.Instance.gameReady);
		Assert.Contains("alpha 0", game.Do("screen IntroTitle"));
		Assert.Equal("1.0", PlayerPrefs.GetString("version"));
	}

	[Fact]
	public void ProgressSavedUnderTheCurrentVersionIsKept()
	{
		using Game current = Game.Ready("s\tversion\t1.0", "s\tStateTreasures0\t1,1,0,0", "s\tInitPosWorld\t0.5,0.25");
		Assert.True(MenuIntro.Instance.gameReady);
		Assert.True(TreasuresManager.Instance.statesTreasuresA[0] && TreasuresManager.Instance.statesTreasuresA[1]);
		Assert.Equal(new Vector2(0.5f, 0.25f), World.Instance.showPositionInWorld);
	}
}
