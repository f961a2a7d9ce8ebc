/*
 * Drives the start screen with scripted waits, clicks and a global language setting, then checks
 * that the label follows the language and that a click loads the next level, either after the fade
 * or at once.
 */
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
	[Fact]
	public void LabelShowsStartInChosenLanguage()
	{
		Start();
		Run("wait 0.1");
		Assert.Equal("Start", Text("start"));
		Run("global Select_Language 1", "wait 0.1");
		Assert.Equal("Старт", Text("start"));
		Assert.Equal("Старт", Text("start shadow"));
	}

	[Fact]
	public void ClickFadesToBlackThenLoadsNextLevel()
	{
		Start();
		Run("wait 1.5", "down 0 -2", "up", "wait 0.5");
		Assert.Equal(0, Application.loadedLevel);
		// The fade is in state 2 while level 0 is still loaded, so the load waits for the fade.
		Assert.Equal(2, GameObject.Find("fadeprefab").GetComponent<fade>().state);
		Run("wait 0.6");
		Assert.Equal(1, Application.loadedLevel);
	}

	[Fact]
	public void ClickDuringFadeOrWithoutFadeLoadsAtOnce()
	{
		Start();
		Run("down 0 -2", "up");
		Assert.Equal(1, Application.loadedLevel);
		Engine.LoadLevel(1);
		GameObject.Find("fadeprefab").SetActive(false);
		Run("down 0 -2", "up");
		Assert.Equal(2, Application.loadedLevel);
	}
}
