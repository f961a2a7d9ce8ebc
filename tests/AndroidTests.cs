/*
 * These tests run the game in Android mode and check its ads, its Google Play calls and its
 * back-key dialog by counting log lines. Each test calls Start with android set, moves time and
 * the game's state forward with Run commands, and sends the Java side's answers back as "send
 * Highscore" commands.
 */
using UnityEngine;
using Xunit;

public class AndroidTests : GameTest
{
	/// <summary>
	/// AndroidJavaObject.Call logs "java class.method(" followed by the arguments joined with ", ",
	/// so a full dialog line is this prefix plus its six arguments and a closing bracket.
	/// </summary>
	const string Dialog = "java com.werplay.androidutilities.CallActivity.dialogBoxWithThreeButtons(";

	[Fact]
	public void StartSetsUpBannerAndInterstitials()
	{
		Start(android: true);
		Run("wait 0.1", "global pod_level 1", "wait 0.1");
		Assert.Equal(0, Count("Exception"));
		Assert.Equal(1, Count("banner 1 created SMART_BANNER at LowerCenter"));
		Assert.Equal(1, Count("banner 1 shown"));
		Assert.Equal(2, Global.social_game);
		Assert.Equal(0, Count("interstitial shown"));
		Run("wait 35");
		Assert.Equal(1, Count("banner 1 refreshed"));

		// pod_level goes back to 0 before level 1 loads, and the command afterwards raises it to
		// 2; only after that is the one interstitial logged.
		Global.pod_level = 0;
		Engine.LoadLevel(1);
		Run("wait 0.1", "global pod_level 2", "wait 0.1");
		Assert.Equal(1, Count("interstitial shown"));
	}

	[Fact]
	public void GooglePlayConnectsSubmitsAndShowsPlayer()
	{
		Start(android: true);
		Run("global num_score 5", "wait 0.1", "send Highscore pressedNeutral Tag 002", "wait 0.1");
		Assert.Equal(1, Count("google play connect"));
		Assert.Equal(1, Count("google play submit 5 "));
		Assert.Equal(1, Count("google play leaderboards"));
		Assert.Equal("Android Player", Text("namePlayerAndroid"));
		// Assert.Same needs the avatar's material to hold the very texture object the manager
		// keeps as the player icon, not an equal one.
		Assert.Same(SA_Singleton<GooglePlayManager>.instance.player.icon, GameObject.Find("avatar").GetComponent<Renderer>().material.mainTexture);
		Run("down -5 4", "up", "global num_score 8", "global star_send true", "wait 0.1");
		Assert.Equal(2, Count("google play leaderboards"));
		Assert.Equal(1, Count("google play submit 8 "));

		Engine.LoadLevel(2);
		Run("wait 0.1");
		Assert.Null(GameObject.Find("avatar"));
	}

	[Fact]
	public void BackKeyAsksAndAnswersQuitStayOrReturn()
	{
		Start(android: true, level: 2);
		Global.Select_Language = 1;
		// Input.Edges reports a key as down only on the step it first appears in keysHeld, so
		// holding Escape through the 0.2 s wait counts as one press.
		Input.keysHeld.Add(KeyCode.Escape);
		Run("wait 0.2");
		Input.keysHeld.Clear();
		Run("wait 0.1", "send Highscore pressedNegative Tag 002", "key Escape");
		// The dialog is expected twice: once for the held Escape and once for the "key Escape"
		// command after the pressedNegative answer.
		Assert.Equal(2, Count(Dialog + "Выход, Вы уверены?, Выйти, Вернуться, Лидеры, , Tag 002)"));

		// A positive answer to the first dialog is expected to send the game back to level 0.
		Run("send Highscore pressedPositive Tag 002", "wait 0.2");
		Assert.Equal(0, Application.loadedLevel);
		// The second positive answer does not quit at once: QuitRequested is still false after
		// 0.05 s and true only after another 0.1 s.
		Run("wait 0.1", "send Highscore pressedPositive Tag 002", "wait 0.05");
		Assert.False(Engine.QuitRequested);
		Run("wait 0.1");
		Assert.True(Engine.QuitRequested);
		Assert.Equal(2, Count("google play submit"));
		Run("send Highscore toastShort hi");
		Assert.Equal(1, Count("CallActivity.toastShort(hi)"));
	}
}
