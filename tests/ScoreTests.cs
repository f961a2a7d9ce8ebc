/*
 * These tests drive the Highscore menus against the local ScoreServer. Post submits a score signed
 * the way the game signs it, and Table seeds scores, starts the game and opens the table. The
 * tests click with "gui x y" commands and read back the text of what OnGUI drew from GUI.drawn.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ScoreTests : GameTest
{
	Highscore Highscore() { return GameObject.Find("Highscore").GetComponent<Highscore>(); }
	/// <summary>
	/// GUI.drawn entries read "kind x,y wxh text"; splitting into at most 4 parts keeps a text that
	/// has spaces whole, so "label 0,0 10x10 Player One: 42 points" gives "Player One: 42 points".
	/// </summary>
	static string[] Drawn(string kind) { return GUI.drawn.Where(d => d.StartsWith(kind + " ")).Select(d => d.Split(' ', 4)[3]).ToArray(); }

	string Post(string id, int score, string secret = null)
	{
		WWWForm form = new WWWForm();
		// These + are string concatenation, not addition: id "p0" and score 30 give "p0" + photo +
		// "30" + "1" + "1" + secret, and the lowercased MD5 of that is sent.
		string hash = new Highscore().Md5Sum(id + Scenes.Placeholder + score + 1 + 1 + (secret ?? Scenes.Secret)).ToLower();
		foreach (var (key, value) in new[] { ("vk_id", id), ("vk_name", "Name" + id), ("vk_photo", Scenes.Placeholder), ("monet", "1"), ("visits", "1"), ("score", score.ToString()), ("hash", hash) })
			form.AddField(key, value);
		return new WWW(server.Url + "postscore.php", form).text;
	}

	void Table(params int[] scores)
	{
		// Ids run p0, p1 and so on, so names are "Namep" plus the index. The server outlives
		// Start, which resets only the globals and the scene.
		for (int i = 0; i < scores.Length; i++) Post("p" + i, scores[i]);
		Start();
		Run("wait 0.1", "set Highscore menu_show 1", "wait 0.1");
	}

	[Fact]
	public void TableIsFetchedInScoreOrderWithAvatars()
	{
		// Of the scores 30, 70, 10, 50, 60, 20 and 40, the top five are 70 (p1), 60 (p4), 50 (p3),
		// 40 (p6) and 30 (p0); six placeholder textures means five avatars plus the panel's photo.
		Table(30, 70, 10, 50, 60, 20, 40);
		Assert.Equal(Global.str_windows, Drawn("window").Single());
		Assert.Equal(new[] { "Namep1", "Namep4", "Namep3", "Namep6", "Namep0" }, Drawn("label").Where(l => l.StartsWith("Name")));
		Assert.Equal(new[] { "70", "60", "50", "40", "30" }, Drawn("label").Where(l => l.Length == 2));
		Assert.Equal(5 + 1, Drawn("texture").Count(t => t == Scenes.Placeholder)); // and the panel's photo
	}

	[Fact]
	public void EmptyOrUnreachableServerShowsErrorTitle()
	{
		// With nothing posted, the table shows the error title, and so does a server on port 1
		// where nothing answers.
		Table();
		Assert.Equal("There was an error getting the high score", Drawn("window").Single());
		Start(url: "http://127.0.0.1:1/");
		Run("wait 0.1", "set Highscore menu_show 1", "wait 0.1");
		Assert.Equal("There was an error getting the high score", Drawn("window").Single());
	}

	[Fact]
	public void TablePagesByFiveAndCloses()
	{
		Table(30, 70, 10, 50, 60, 20, 40);
		// The click at 150,350 pages forward to ranks 6 and 7 (p5 with 20, p2 with 10), the one at
		// 420,350 returns to rank 1, and the one at 470,50 closes the menu.
		Run("gui 150 350");
		Assert.Equal(new[] { "6", "Namep5", "20", "7", "Namep2", "10" }, Drawn("label").Skip(2));
		Run("gui 420 350");
		Assert.Equal("1", Drawn("label")[2]);
		Run("gui 470 50", "wait 0.1");
		Assert.Equal(0, Highscore().menu_show);
		Assert.Empty(Drawn("window"));
	}

	[Fact]
	public void RaisedStarSendPostsAndReloadsTable()
	{
		Table(30, 70);
		// Raising star_send posts 65 and reloads the table as 70, 65, 30, and the flag is cleared
		// afterwards.
		Run("global num_score 65", "global star_send true", "wait 0.2");
		Assert.Equal(new[] { "70", "65", "30" }, Drawn("label").Where(l => l.Length == 2));
		Assert.False(Global.star_send);

		// With the wrong secret the game's post fails, and the server answers "wrong hash" to a
		// hash built from that secret.
		Highscore().secretKey = "wrong";
		Run("global num_score 99", "global star_send true", "wait 0.2");
		Assert.Equal("There was an error posting the high score", Drawn("window").Single());
		Assert.Equal("wrong hash", Post("1", 99, "wrong"));
	}

	[Fact]
	public void GiftShopLoadsGiftsAndBuyOpensFriendsOnce()
	{
		Start();
		Run("wait 0.1", "set Highscore menu_show 2", "wait 0.1");
		// The shop is expected to draw 8 gift images and the panel photo; clicking 160,190 opens
		// menu 3, and the clicks after it neither post nor evaluate anything, while friends are
		// fetched only once.
		Assert.Equal(8 + 1, Drawn("texture").Count(t => t == Scenes.Placeholder));
		Run("gui 160 190");
		Assert.Equal(3, Highscore().menu_show);
		Run("gui 640 350", "gui 170 340", "wait 0.1");
		Assert.Equal(3, Highscore().menu_show);
		Assert.Equal("Friend 1", Drawn("label")[2]);
		Assert.Equal(0, Count("eval") + Count("wall post"));
		Assert.Equal(1, Count("vk get friends"));

		// With negative coins the buy click stays in menu 2, and the title shows the no-money text
		// formatted with -5.
		Global.num_monet = -5;
		Run("set Highscore menu_show 2", "gui 160 190", "wait 0.1");
		Assert.Equal(2, Highscore().menu_show);
		Assert.Equal(string.Format(Global.str_shop_moneyno, -5), Drawn("window").Single());
	}

	[Fact]
	public void FriendsWindowPostsGiftsAndPages()
	{
		Start();
		// Clicking 430,190 opens the friends window and 170,75 posts a gift to friend 101; 330,350
		// then posts to friend 1, and 150,350 pages on to Friend 16.
		Run("wait 0.1", "set Highscore menu_show 2", "wait 0.1", "gui 430 190", "wait 0.1", "gui 170 75");
		Assert.Equal(1, Count("vk wall post to 101: photo-40114160_324960249 " + Global.str_send4));
		Run("gui 330 350");
		Assert.Equal(1, Count("vk wall post to 1: photo-40114160_324960249"));
		Run("gui 150 350", "wait 0.1");
		Assert.Equal("Friend 16", Drawn("label")[2]);
		Assert.Equal(5 + 1, Drawn("texture").Count(t => t == Scenes.Placeholder));
	}

	[Fact]
	public void SocialPanelShowsPlayerAndReachesVk()
	{
		Start();
		// With the player's entry removed, clicking the panel must not throw and still sends an
		// invite; once the entry is back, a score change fills the vk globals and the panel label.
		SocialData player = SocialManager.Instance.SocialData["1"];
		SocialManager.Instance.SocialData.Clear();
		Run("wait 0.1", "gui 10 530");
		Assert.Equal(0, Count("Exception"));
		Assert.Equal(1, Count("vk invite friends"));
		SocialManager.Instance.SocialData["1"] = player;
		Run("global num_score 42", "wait 0.1");
		Assert.Equal(1, Global.social_game);
		Assert.Equal(new[] { "1", "Player One", Scenes.Placeholder }, new[] { Global.vk_id, Global.vk_name, Global.vk_photo });
		Assert.Equal("Player One: 42 points", Drawn("label")[0]);
		Run("gui 10 530", "gui 10 505");
		Assert.Equal(2, Count("vk invite friends"));
		Assert.Equal(1, Count("vk wall post: " + Global.str_send3));
	}
}
