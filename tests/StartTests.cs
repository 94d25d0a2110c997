using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void FirstLaunchClearsOnceThenTheIntroFadesAndTheGameIsReady()
	{
		using Game game = new Game();
		game.Do("wait 1");
		Assert.Equal(1, Engine.currentScene);
		Assert.Contains("alpha 1", game.Do("screen IntroTitle"));
		game.Do("wait 2.5");
		Assert.True(MenuIntro.Instance.gameReady);
		Assert.Contains("alpha 0", game.Do("screen IntroTitle"));
		Assert.Equal("1.0", PlayerPrefs.GetString("version"));
	}
}
