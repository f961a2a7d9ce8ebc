/*
 * Shows player and score information, ads and leaderboards, following one of two paths that Start
 * and Update choose by platform. Off Android it downloads a top-score table from a web endpoint.
 * It draws that table, a gift shop and a friend list in immediate-mode GUI windows picked by
 * menu_show, and posts a signed score whenever Global.star_send is raised. On Android it drives
 * AdMob banners and interstitials, connects to Google Play Games to submit scores and open
 * leaderboards, and opens native dialogs through a Java bridge, with the pressed methods handling
 * each button. Both paths exchange progress through the static Global fields.
 */
using UnityEngine;
using System.Collections;
using System.Security.Cryptography;
using System.Text;
using System.Collections.Generic; 
using System;

public class Highscore : MonoBehaviour {

	public string secretKey = "YOUR_SECRET_KEY"; // Edit this value and make sure it's the same as the one stored on the server
	
	/// <summary>
	/// Form endpoints: PostScore sends one score here and GetScore reads the table from the next
	/// URL. Both are public, so values set in the Inspector override these.
	/// </summary>
	public string PostScoreUrl = "http://scores.example/engine/gamephp/postscore.php";
	public string GetHighscoreUrl = "http://scores.example/engine/gamephp/gethighscore.php";
	
	// Scores will be loaded into these array
	private Texture2D[] loadeds = new Texture2D[100];
	/// <summary>
	/// Parallel arrays indexed by rank and filled by GetScore from five-line records. A null entry
	/// in names marks an empty slot, which DoMyWindow skips.
	/// </summary>
	private string[] names = new string[100];
	private string[] foto_url = new string[100];
	private string[] score_user = new string[100];
	private string[] monet_user = new string[100];
	private string[] vkid_user = new string[100];
	

	/// <summary>
	/// Title of the score window, switched between loading, waiting, error and the localized
	/// caption as requests progress.
	/// </summary>
	private string WindowTitel = string.Empty;
	

	public float windowWidth = 380;
	private float windowHeight = 340;
	
	public int maxNameLength = 10;

	/// <summary>
	/// Player photo fetched once by GameStateGUI; the one flag stops it being requested again on
	/// later GUI calls.
	/// </summary>
	private Texture2D oneloaded;
	private bool one;
	public GUISkin Skin;
	private Rect windowRect;

	/// <summary>
	/// First rank shown in the score window, moved in steps of five; num_score is the count of
	/// records GetScore parsed.
	/// </summary>
	private int start_score;
	private int num_score;
	/// <summary>
	/// Caption for the shop and friend windows; DoMyShop overwrites it with the shortfall message
	/// when the player cannot afford a gift.
	/// </summary>
	private string str_windows;

	public Texture2D Loading;
	public Texture2D[] hero_icon;
	/// <summary>
	/// Grows by one per second of drawing and selects the loading animation frame.
	/// </summary>
	private float loading_fps;
	/// <summary>
	/// Sixteen quarter-size cells of a 4×4 sprite sheet. DrawLoadingIcon reads the first eight for
	/// type 0 and the last eight for any type above 1.
	/// </summary>
	private Rect[] pos_loading_icon =  {
		new Rect(0f, 0f, 0.25f, 0.25f), new Rect(0.25f, 0f, 0.25f, 0.25f), new Rect(0.5f, 0f, 0.25f, 0.25f), new Rect(0.75f, 0f, 0.25f, 0.25f),
		new Rect(0f, 0.25f, 0.25f, 0.25f), new Rect(0.25f, 0.25f, 0.25f, 0.25f), new Rect(0.5f, 0.25f, 0.25f, 0.25f), new Rect(0.75f, 0.25f, 0.25f, 0.25f),
		new Rect(0f, 0.50f, 0.25f, 0.25f), new Rect(0.25f, 0.50f, 0.25f, 0.25f), new Rect(0.5f, 0.50f, 0.25f, 0.25f), new Rect(0.75f, 0.50f, 0.25f, 0.25f),
		new Rect(0f, 0.75f, 0.25f, 0.25f), new Rect(0.25f, 0.75f, 0.25f, 0.25f), new Rect(0.5f, 0.75f, 0.25f, 0.25f), new Rect(0.75f, 0.75f, 0.25f, 0.25f)
	};


	/// <summary>
	/// Chooses the open window in OnGUI: 0 none, 1 score table, 2 gift shop, 3 friend list for
	/// sending the chosen gift.
	/// </summary>
	public int menu_show = 0;

	private string[] podarok = {"http://pp.vk.me/c607227/v607227851/3ad0/iAb9anWTMCI.jpg", "http://pp.vk.me/c607227/v607227851/3ad7/ltqzHI2mN2s.jpg", "http://pp.vk.me/c607227/v607227851/3ade/Iqlx5HFrbkM.jpg",
		"http://pp.vk.me/c607227/v607227851/3ae5/SDvnF2gVi0M.jpg", "http://pp.vk.me/c607227/v607227851/3aec/gMI_4TflGIY.jpg", "http://pp.vk.me/c607227/v607227851/3af3/Sf9qplxgfHI.jpg",
		"http://pp.vk.me/c607227/v607227851/3afa/Cor69GiyK5E.jpg", "http://pp.vk.me/c607227/v607227851/3b01/cxH-aCQdeHk.jpg", "http://pp.vk.me/c607227/v607227851/3b08/sEi10RRws8M.jpg"  };

	/// <summary>
	/// Wall attachments matched by index with the gift images above, so podarok_select picks both
	/// the image and what gets posted.
	/// </summary>
	private string[] podarok_post_wall = {"photo-40114160_324960247", "photo-40114160_324960248", "photo-40114160_324960249", "photo-40114160_324960250", "photo-40114160_324960251", "photo-40114160_324960252",
		"photo-40114160_324960253","photo-40114160_324960254","photo-40114160_324960255" };
	/// <summary>
	/// Price per shop slot, indexed the same as the eight shop slots that DoMyShop draws.
	/// </summary>
	private int[] podarok_cost = new int[8];

	/// <summary>
	/// Set after DoMyShop starts the gift downloads, so they start once per component.
	/// </summary>
	private bool podarok_init = false;
	private Texture2D[] podarok_texture = new Texture2D[20];

	// друзья с приложением
	private bool frends_init = false;
	/// <summary>
	/// Index of the first friend on the current page of fifteen; changing it clears frends_init so
	/// the page's photos reload.
	/// </summary>
	private int frends_start = 0;
	private int podarok_select = 0;
	private Texture2D[] frends_texture = new Texture2D[15];
	/// <summary>
	/// Makes sure friend info is requested from SocialManager only on the first affordable
	/// purchase.
	/// </summary>
	private bool frends_init_global = false;

	/// <summary>
	/// Last Global.pod_level that triggered an interstitial; a different value means a new level
	/// was reached.
	/// </summary>
	private int levelInterstitial;
	private bool init_google_play;
	public float show_time = 1f;


	public Highscore()
	{
	}

	#region  fle external code            
	



	/// <summary>
	/// Static hooks raised by the three pressed methods with the dialog tag, before each method
	/// does its own work.
	/// </summary>
	public static event Action<string> pressedPositiveEvent;
	public static event Action<string> pressedNegativeEvent;
	public static event Action<string> pressedNeutralEvent;

	 
	
	private SocialManager SM { get { return SocialManager.Instance; } }

	
	GoogleMobileAdBanner banner1;
	GoogleMobileAdBanner banner2;


	//GUI Styles
	GUIStyle style;
	GUIStyle style2;

	/// <summary>
	/// Builds two white, word-wrapped label styles: a 16-point bold italic one and a 12-point
	/// italic one.
	/// </summary>
	private void InitStyles() {
		style = new GUIStyle();
		style.normal.textColor = Color.white;
		style.fontSize = 16;
		style.fontStyle = FontStyle.BoldAndItalic;
		style.alignment = TextAnchor.UpperLeft;
		style.wordWrap = true;

		style2 = new GUIStyle();
		style2.normal.textColor = Color.white;
		style2.fontSize = 12;
		style2.fontStyle = FontStyle.Italic;
		style2.alignment = TextAnchor.UpperLeft;
		style2.wordWrap = true;
	}

	/// <summary>
	/// Listeners added in ConnectSubmitScore are removed here, but only while the connection
	/// singleton still exists.
	/// </summary>
	void OnDestroy() {
		if (!SA_Singleton<GooglePlayConnection>.IsDestroyed) {
			
			SA_Singleton<GooglePlayConnection>.instance.removeEventListener("player_connected", OnPlayerConnected);
			SA_Singleton<GooglePlayConnection>.instance.removeEventListener("player_disconnected", OnPlayerDisconnected);
			SA_Singleton<GooglePlayManager>.instance.removeEventListener("score_submited", OnScoreSubmited);
		}
	}

	

	
	/// <summary>
	/// The non-Android path only sets the window position, starts the score download and hides all
	/// windows, then returns. Everything below is Android setup. The Java bridge is made only
	/// outside the editor, which matches the editor checks in the dialog and toast methods.
	/// SmartBottom must run before B2Show because it assigns banner2.
	/// </summary>
	void Start(){
		if (Application.platform != RuntimePlatform.Android)
		{
			windowRect = new Rect(120, 40, 300, 300);
			StartCoroutine("GetScore");
			menu_show = 0;
			return;
			
		}
		
		instance = this;
		
		if (gameObject != null && gameObject.name != null && !Application.isEditor)
		{
			jc = new AndroidJavaClass("com.werplay.androidutilities.CallActivity");
			jo = jc.CallStatic<AndroidJavaObject>("getInstance");
			jo.Call("setObjectName", gameObject.name);
		}


		defaulttexture = avatar.GetComponent<Renderer>().material.mainTexture;
		// Both labels start equal; GameApiAndroid shows the avatar only after OnPlayerConnected
		// changes playerLabel away from this first value.
		TplayerLabel = playerLabel = "Player";

		SA_Singleton<AndroidAdMobController>.instance.Init(MY_BANNERS_AD_UNIT_ID);
		SA_Singleton<AndroidAdMobController>.instance.SetInterstisialsUnitID(MY_INTERSTISIALS_AD_UNIT_ID);
		SA_Singleton<AndroidAdMobController>.instance.addEventListener("on_interstitial_ad_loaded", OnInterstisialsLoaded);
		SA_Singleton<AndroidAdMobController>.instance.addEventListener("on_interstitial_ad_opened", OnInterstisialsOpen);
		
		SA_Singleton<AndroidAdMobController>.instance.addEventListener("on_ad_purchase_request", OnInAppRequest);
		
		SmartBottom();
		B2Show();


		Global.social_game = 2; // отключил вконтакте
	}



	
	/// <summary>
	/// Names over 20 characters become their first 17 plus "...", which is again 20. The label is
	/// drawn twice, first in the style's default color, then in white one pixel left and down, to
	/// give a shadow edge.
	/// </summary>
	void show_name_num_score(int px, int py, string name)
	{
		GUIStyle gos = new GUIStyle();
		gos.fontStyle = FontStyle.Bold;
		if (name.Length > 20)
		{
			name = name.Remove(17)+"...";
		}

		string str = string.Format(Global.str_name_score[Global.Select_Language], name, Global.num_score);
		GUI.Label(new Rect(px, py, Screen.width, 40), str, gos);
		gos.normal.textColor = Color.white;
		GUI.Label(new Rect(px-1, py+1, Screen.width, 40), str, gos);
	}

	//quit with admob ad
	IEnumerator QuitGame() {

		yield return new WaitForSeconds(0.1f);

		if (Application.loadedLevel == 0)
		{
			SubmitScore(Global.num_score);
			Application.Quit();
		}

		else
		{
			load_ads = 0;
			if (IsInterstisialsAdReady)
			{
				ShowInterstitialAd();
			}
			ConnectSubmitScore();
			Application.LoadLevel(0);
		}
	}

	/// <summary>
	/// Returns 32 uppercase hex characters, two per byte of the 16-byte digest. Encoding.ASCII
	/// turns non-ASCII characters into '?' before hashing, so the server must hash the same bytes
	/// to match.
	/// </summary>
	public string Md5Sum(string input)
	{
		MD5 md5 = MD5.Create();
		byte[] inputBytes = Encoding.ASCII.GetBytes(input);
		byte[] hash = md5.ComputeHash(inputBytes);
		StringBuilder sb = new StringBuilder();
		for (int i = 0; i < hash.Length; i++)
		{
			sb.Append(hash[i].ToString("X2"));
		}
		return sb.ToString();
	}

	/// <summary>
	/// Escapes text for use inside a single-quoted JavaScript string. Backslashes are doubled first
	/// so the backslashes added after are not doubled again; for example O'Neil becomes O\'Neil.
	/// Null becomes an empty string.
	/// </summary>
	string EscapeJs(object value)
	{
		string text = value == null ? string.Empty : value.ToString();
		return text.Replace("\\", "\\\\").Replace("'", "\\'").Replace("\r", "\\r").Replace("\n", "\\n");
	}

	/// <summary>
	/// Draws nothing until SocialManager has loaded. Once the current user's data is found, the
	/// first call starts the photo download and later calls draw the name, score and photo. The
	/// layout sits at the top in the scene named scena_violetta and near the bottom left elsewhere.
	/// It also copies id, name and photo into Global, which Update later posts with the score.
	/// </summary>
	private void GameStateGUI()
	{
        if (!this.SM.IsLoaded) // дожидаемся инициализации на старте, отображать не будем что нету завода игрока
        {
            return;
        }


        Global.social_game = 1;

		SocialData gamestate;
		if (this.SM.SocialData.TryGetValue(this.SM.UserId, out gamestate))
		{

			if (!one)
			{
				StartCoroutine(LoadTextureOne(gamestate.Photo));
				one = true;
			}
			else
			{
				if (oneloaded)
				{
					if (Application.loadedLevelName == "scena_violetta")
					{
						show_name_num_score(160, 12, gamestate.FormatName);
						GUI.DrawTexture(new Rect(100f, 5f, 48f, 48f), oneloaded);
					}
					else
					{
						show_name_num_score(10, Screen.height - 135, gamestate.FormatName);
						GUI.DrawTexture(new Rect(10f, Screen.height - 190, 48f, 48f), oneloaded);
					}
				}
			}

			Global.vk_id = gamestate.ViewerId;
			Global.vk_name = gamestate.FormatName;
			Global.vk_photo = gamestate.Photo;
		}

		// Invite and wall-post buttons are drawn even when no user data was found.
		if (GUI.Button(new Rect(5, Screen.height - 75, 100, 20), Global.str_priglasit))
		{
			SocialManager.InviteFriends();
		}

		if (GUI.Button(new Rect(5, Screen.height - 100, 100, 20), Global.str_nawall))
		{
			//инвайт друзей...
			SocialManager.PostToWall(Global.str_send3);
		}

	}


	/// <summary>
	/// Returns false off Android so Update falls through to the web path. On Android it runs every
	/// frame: refreshes the bottom banner, preloads and shows interstitials, updates the Google
	/// Play avatar, submits pending scores and watches the Escape key.
	/// </summary>
	bool GameApiAndroid() {
		if (Application.platform != RuntimePlatform.Android)
		{
			return false;
			
		}


		Global.social_game = 2;
		B2Show();
		// Time_AD adds frame time; after more than 35 s it resets and the banner is refreshed, so
		// a refresh happens about every 35 s.
		Time_AD += Time.deltaTime;
		if (Time_AD > 35f) // обновляем показ рекламной дверьки внизу
		{
			Time_AD = 0; 
			B2Refresh();
		}
		// load_ads 0 means an interstitial should be preloaded on the next frame outside level 0;
		// 1 means it has been handled until something resets it.
		if (Application.loadedLevel != 0 && load_ads == 0)
		{
			if (!IsInterstisialsAdReady)
			{
				LoadInterstitialAd();
			}
			load_ads = 1;
		}

		// A changed pod_level outside level 0 shows a ready ad, or otherwise asks the controller
		// to start one. The level is then recorded so the same level does not trigger again.
		if (Global.pod_level != levelInterstitial && Application.loadedLevel != 0)
		{
			if (IsInterstisialsAdReady)
			{
				ShowInterstitialAd();
			}
			else
			{
				StartInterstitialAd();
			}
			levelInterstitial = Global.pod_level;

			
			load_ads = 0;
		}

		if (GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED)
		{
			// Levels 0 and 1 show the avatar with the player name and the stored best score from
			// PlayerPrefs "Score". Higher levels hide it.
			if (Application.loadedLevel < 2)
			{
				if (!avatar.activeSelf && TplayerLabel != playerLabel) avatar.SetActive(true);

				if (avatar.activeSelf)
				{
					if (namePlayerAndroid)
					{
						namePlayerAndroid.GetComponent<TextMesh>().text = playerLabel;


						if (score)
						{
							int t_h = PlayerPrefs.GetInt("Score", 0);
							score.GetComponent<TextMesh>().text = t_h.ToString();
						}


						// A click is turned into a 2D world point and raycast with zero direction,
						// so only a collider under the pointer is hit; hitting the avatar opens
						// the leaderboards.
						if (Input.GetMouseButtonDown(0))
						{
							Vector2 mouseWorldPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
							RaycastHit2D hit = Physics2D.Raycast(mouseWorldPosition, Vector2.zero);
							if (hit.transform == avatar.transform)
							{
								SA_Singleton<GooglePlayManager>.instance.showLeaderBoardsUI();
							}
						}
					}
					if (SA_Singleton<GooglePlayManager>.instance.player.icon != null) avatar.GetComponent<Renderer>().material.mainTexture = SA_Singleton<GooglePlayManager>.instance.player.icon;

				}
			}
			else
			{
				if (avatar.activeSelf) avatar.SetActive(false);
			}
			if (Global.star_send)
			{
				SubmitScore(Global.num_score);
				Global.star_send = false;
			}
		}

		// quit_one_send lets one dialog open per press; it is cleared when Escape is released or
		// the negative button is pressed.
		if (Input.GetKeyDown(KeyCode.Escape) && !quit_one_send)
		{
			dialogBoxWithThreeButtons(Global.str_alert[Global.Select_Language], Global.str_you_sure[Global.Select_Language],
			                          Global.str_quit[Global.Select_Language], Global.str_return[Global.Select_Language], Global.str_lider[Global.Select_Language], "", "Tag 002");
			quit_one_send = true;
			if (Application.loadedLevel != 0)
			{
				if (!IsInterstisialsAdReady)
					LoadInterstitialAd();
			}
		}

		if (Input.GetKeyUp(KeyCode.Escape))
		{
			quit_one_send = false;
		}

		return true;
	}


	/// <summary>
	/// Listener registration and connect happen only while not connected and connect_play is false,
	/// so repeated calls don't add handlers twice. If the state is already connected right after
	/// connect, the connected handler runs at once. The score is always passed on, but SubmitScore
	/// does nothing unless connected.
	/// </summary>
	public void ConnectSubmitScore() {

		if (GooglePlayConnection.state != GPConnectionState.STATE_CONNECTED && !connect_play) {
			AndroidNativeSettings.Instance.EnableGamesAPI = true;
			SA_Singleton<GooglePlayConnection>.instance.connect();
			SA_Singleton<GooglePlayConnection>.instance.addEventListener("player_connected", OnPlayerConnected);
			SA_Singleton<GooglePlayConnection>.instance.addEventListener("player_disconnected", OnPlayerDisconnected);
			SA_Singleton<GooglePlayManager>.instance.addEventListener("score_submited", OnScoreSubmited);

			if (GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED) {
				OnPlayerConnected();
			}
			connect_play = true;
		}
		SubmitScore(Global.num_score);

	}

	/// <summary>
	/// Any type above 1 becomes an offset of 8. Example at loading_fps 10.3: floor 10, 10 % 8 = 2,
	/// so type 0 draws cell 2 and type 2 draws cell 10.
	/// </summary>
	void DrawLoadingIcon(int px, int py, int type = 0) {
		if (type > 1) type = 8;
		loading_fps += 1f * Time.deltaTime;
		int loading_anime_num = Mathf.FloorToInt(loading_fps);
		GUI.DrawTextureWithTexCoords(new Rect(px, py, 32f, 32f), Loading, pos_loading_icon[(loading_anime_num%8)+type]);
	}

	/// <summary>
	/// Each loader stores the downloaded texture in its slot when finished; until then the slot is
	/// empty and the drawing code shows the loading icon.
	/// </summary>
	IEnumerator LoadTexture(string url, int id_texture) {
		WWW resultsWWW = new WWW(url);
		yield return resultsWWW;
		loadeds[id_texture] = resultsWWW.texture;
    }

	IEnumerator LoadTexturePodarok(string url, int id_texture) {
		WWW resultsWWW = new WWW(url);
		yield return resultsWWW;
		podarok_texture[id_texture] = resultsWWW.texture;
	}

	IEnumerator LoadTextureFrends(string url, int id_texture) {
		WWW resultsWWW = new WWW(url);
		yield return resultsWWW;
		frends_texture[id_texture] = resultsWWW.texture;
	}

	IEnumerator LoadTextureOne(string url) {
		WWW resultsWWW = new WWW(url);
		yield return resultsWWW;
		oneloaded = resultsWWW.texture;
	}

	/// <summary>
	/// The web post runs only when GameApiAndroid returns false. Clearing star_send right after
	/// starting the coroutine sends one post per request.
	/// </summary>
	void Update() {
		if (GameApiAndroid())
		{
			return;
			
		}
		if (Global.star_send)
		{
			StartCoroutine(PostScore(Global.vk_name, Global.vk_id, Global.vk_photo, Global.num_score, Global.num_monet, Global.num_visits));
			Global.star_send = false;
		}
	}

	/// <summary>
	/// All windows share the position in windowRect; the shop and friend windows are 600 wide,
	/// while the score window uses windowWidth.
	/// </summary>
	void OnGUI() {
		GameStateGUI();
		if (menu_show == 1) GUI.Window(0, new Rect(windowRect.x, windowRect.y, windowWidth, windowHeight), DoMyWindow, WindowTitel);
		if (menu_show == 2) GUI.Window(1, new Rect(windowRect.x, windowRect.y, 600, windowHeight), DoMyShop, str_windows);
		if (menu_show == 3) GUI.Window(2, new Rect(windowRect.x, windowRect.y, 600, windowHeight), DoMyFrendsPriz, str_windows);
	}

	

	/// <summary>
	/// Asks for as many rows as there are slots (100). All slots are cleared and their textures
	/// destroyed before parsing. The reply is read as five-line records: photo URL, name, score,
	/// value for the hero icon, user id. split_num advances on every line, blank ones included, so
	/// only nonblank lines fill fields. Example: "u\nAnn\n50\n2\n123\n" fills slot 0 and sets
	/// num_score to 1; the trailing empty piece moves split_num to 1 but stores nothing.
	/// </summary>
	IEnumerator GetScore() {
		WindowTitel = "Loading";
		WWWForm form = new WWWForm();
		form.AddField("limit", foto_url.Length); // 100 лучших =))))
		
		WWW www = new WWW(GetHighscoreUrl, form);
		
		yield return www;
		
		// Split the result into individual scores
		string[] score;
		score = www.text.Split('\n');
		num_score = 0;
		int split_num = 0;

		for (int a = 0; a < foto_url.Length; a++)
		{
			foto_url[a] = null;
			names[a] = null;
			vkid_user[a] = null;
			score_user[a] = null;
			monet_user[a] = null;
			Destroy(loadeds[a]);
		}


		foreach (string s in score)
		{
			if (s.Trim() != string.Empty)
			{
				switch (split_num)
				{
					case 0:
						foto_url[num_score] = s;
						StartCoroutine(LoadTexture(foto_url[num_score], num_score));
						break;
						
					case 1:
						names[num_score] = s;
						break;
					case 2:
						score_user[num_score] = s;
						break;
					case 3:
						monet_user[num_score] = s;
						break;
					case 4:
						vkid_user[num_score] = s;
						split_num = -1;
						num_score++;
						break;
					default:
						break;
						
				}
			}
			split_num++;



		}
		
		// An empty reply gives one empty piece to the parse above, so num_score stays 0 and only
		// the error title changes.
		if (www.text == string.Empty)
		{
			print("There was an error getting the high score: " + www.error);
			WindowTitel = "There was an error getting the high score";
		}
		else
		{
			WindowTitel = Global.str_windows;
			
		}
	}
	
	/// <summary>
	/// Hashes id, photo, score, coins and visits followed by secretKey, in that order, and
	/// lowercases the result; the name is sent but not hashed. Any reply other than "done" is
	/// treated as an error, and success reloads the table through GetScore.
	/// </summary>
	IEnumerator PostScore(string _vk_name, string _vk_id, string _vk_photo, int _score, int _monet, int _visits) {
		// Create a hash so that we can check if the post is valid on the server.
		string hash = Md5Sum(_vk_id + _vk_photo + _score + _monet + _visits + secretKey).ToLower();
		
		WWWForm form = new WWWForm();
		form.AddField("vk_id", _vk_id);
		form.AddField("vk_name", _vk_name);
		form.AddField("vk_photo", _vk_photo);
		form.AddField("monet", _monet);
		form.AddField("visits", _visits);
		form.AddField("score", _score);
		form.AddField("hash", hash);
		
		WWW www = new WWW(PostScoreUrl, form);
		
		WindowTitel = "Wait";
		
		yield return www;

		if (www.text == "done")
		{
			
			StartCoroutine("GetScore"); // чтоб уже обновить
		}
		else
		{
			print("There was an error posting the high score: " + www.error);
			WindowTitel = "There was an error posting the high score";
			
		}
	}

	/// <summary>
	/// Inclusive bounds in GUI coordinates of the current window; with px 35 and sx 48 the x range
	/// is 35 to 83.
	/// </summary>
	bool test_mouse_zona(int px, int py, int sx, int sy) {
		Event e = Event.current;
		if (e.mousePosition.x >= px && e.mousePosition.y >= py && e.mousePosition.x <= px+sx && e.mousePosition.y <= py+sy)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Shows fifteen friends starting at frends_start in a 3×5 grid and requires Global friend
	/// arrays to hold at least frends_start + 15 entries. Close returns at once so nothing else is
	/// drawn that call. Clicking a photo posts the chosen gift to that friend's wall, and clicking
	/// a name opens the profile page in the browser through ExternalEval.
	/// </summary>
	void DoMyFrendsPriz(int windowID)
	{
		
		if (GUI.Button(new Rect(560, 4, 23, 16), "X")) // close
		{
			menu_show = 0;
			return;
		}
		
		Event e = Event.current;
		
		// Old page textures are destroyed before new downloads start. frends_init stays false
		// while the page has no photo URLs, so this loop reruns on each call.
		if (!frends_init)
		{
			for (int aa = 0; aa < 15; aa++)
			{
				if (frends_texture[aa]) Destroy(frends_texture[aa]);

				if (!string.IsNullOrEmpty(Global.frends_foto[aa + frends_start]))
				{
					StartCoroutine(LoadTextureFrends(Global.frends_foto[aa + frends_start], aa));
					frends_init = true;
				}
			}
		}
		
		int ap = 0;
		for (int a = 0; a < 3; a++)
		{
			for (int s = 0; s < 5; s++)
			{
				if (frends_texture[ap])
				{
					// A hovered photo is drawn 44 px and shifted 3 px, shrinking slightly as press
					// feedback; the same is done in the score window.
					if (test_mouse_zona(45 + (s * 115), 30 + (a * 90), 48, 48))
					{
						if ((e.button == 0 && e.isMouse))
						{
							
							SocialManager.PostToWallUid(Global.frends_id[ap+frends_start], podarok_post_wall[podarok_select], Global.str_send4);
						}
						GUI.DrawTexture(new Rect(48 + (s * 115), 30 + (a * 90), 44f, 44f), frends_texture[ap]); // image
					}
					else
					{
						GUI.DrawTexture(new Rect(45 + (s * 115), 30 + (a * 90), 48f, 48f), frends_texture[ap]); // image
					}
					
				}
				else if (!string.IsNullOrEmpty(Global.frends_foto[ap + frends_start]))
				{
					DrawLoadingIcon(50 + (s * 115) + 10, 40 + (a * 90), 0);
				}
				
				if (test_mouse_zona(15 + (s * 115), 80 + (a * 90), 110, 40))
				{
					if ((e.button == 0 && e.isMouse))
					{
						string imenno	= "window.open('https://vk.com/id{0}','{1}')";
						string ss_str	= string.Format(imenno, EscapeJs(Global.frends_id[ap + frends_start]), EscapeJs(Global.frends_name[ap + frends_start]));
						Application.ExternalEval(ss_str);
					}
					GUI.Label(new Rect(15 + (s * 115), 80 + (a * 90), 110, windowHeight), Global.frends_name[ap + frends_start]); // users name
				}
				else
				{
					GUI.Label(new Rect(15 + (s * 115), 80 + (a * 90), 110, windowHeight), Global.frends_name[ap + frends_start]); // users name
				}
				ap++;
			}
		}
		// Next appears only while friends remain past this page. Back pages backward, or from the
		// first page returns to the shop.
		if (frends_start + 15 < Global.frends_num && GUI.Button(new Rect(20, windowHeight - 40, 70, 30), Global.str_next))
		{
			frends_start += 15;
			frends_init = false;
		}
		if (GUI.Button(new Rect(510, windowHeight - 40, 70, 30), Global.str_back))
		{
			if (frends_start > 0)
			{
				frends_start -= 15;
				frends_init = false;
			}
			else
			{
				menu_show = 2;
			}
		}
		
		if (GUI.Button(new Rect(200, windowHeight - 40, 200, 30), Global.str_shop_sebepodarok)) // share
		{
			SocialManager.PostToWallUid(Global.vk_id, podarok_post_wall[podarok_select], Global.str_send4);
		}
	}

	/// <summary>
	/// Draws up to five ranks from start_score, rows 55 px apart starting at y 30. Example with
	/// num_score 12: pages start at 0, 5 and 10, and at 10 Next is hidden because 15 is not less
	/// than 12.
	/// </summary>
	void DoMyWindow(int windowID) {
		
		GUI.skin = Skin;

		Event e = Event.current;

		// num scores
		int n = 1 + start_score;
		int lp = 0;

		for (int i = start_score; i < (start_score + 5); i++)
		{
			if (names[i] != null && i < foto_url.Length)
			{
				GUI.Label(new Rect(12, 30 + lp * 55, 20, windowHeight), n.ToString());

				GUI.Label(new Rect(85, 30 + lp * 55, 110, windowHeight), names[i]);

				int no_rotat;

				// Convert.ToInt32 gives 0 for null and throws on non-numeric text. Only 2 or 4,
				// when within hero_icon, choose their own icon; every other value uses
				// hero_icon[0].
				no_rotat = System.Convert.ToInt32(monet_user[i]);
				if (no_rotat < hero_icon.Length && (no_rotat == 4 | no_rotat == 2)) GUI.DrawTexture(new Rect(210, 30 + lp * 55, 48, 48), hero_icon[no_rotat]); else GUI.DrawTexture(new Rect(210, 30 + lp * 55, 48, 48), hero_icon[0]);

				GUI.Label(new Rect(270, 30 + lp * 55, 80, windowHeight), score_user[i]);
				

				if (loadeds[i])
				{
					if (test_mouse_zona(35, (30 + lp * 55), 48, 48))
					{
						if ((e.button == 0 && e.isMouse))
						{
							string imenno	= "window.open('https://vk.com/id{0}','{1}')";
							string ss_str	= string.Format(imenno, EscapeJs(vkid_user[i]), EscapeJs(names[i]));
							Application.ExternalEval(ss_str);
						}
						GUI.DrawTexture(new Rect(32, 32 + lp * 55, 44f, 44f), loadeds[i]); // image
					}
					else
					{
						GUI.DrawTexture(new Rect(35, 30 + lp * 55, 48f, 48f), loadeds[i]); // image

					}

				}
				else
				{
					DrawLoadingIcon(40, 40 + lp * 55, 0);

				}

				n++;
				lp++;
			}
		}
		if (start_score + 5 < num_score && GUI.Button(new Rect(20, windowHeight - 40, 70, 30), Global.str_next))
		{
			start_score += 5;
		}
		if (start_score > 0 && GUI.Button(new Rect(windowWidth - 90, windowHeight - 40, 70, 30), Global.str_back))
		{
			start_score -= 5;
		}
		if (GUI.Button(new Rect(windowWidth - 36, 4, 23, 16), "X")) // close
		{
			menu_show = 0;

		}
	}

	/// <summary>
	/// Starts the eight gift downloads on first open, then draws them in two rows of four. Buying
	/// with enough coins switches to the friend window and remembers the slot. Otherwise the title
	/// shows Global.num_monet minus the cost, a negative shortfall.
	/// </summary>
	void DoMyShop(int windowID) {
		
		GUI.skin = Skin;

		if (!podarok_init)
		{
			for (int y = 0; y < 8; y++)
			{
				if (podarok_texture[y] == null)
				{
					StartCoroutine(LoadTexturePodarok(podarok[y], y));
				}
			}
			podarok_init = true;
		}
		
		
		if (GUI.Button(new Rect(560, 4, 23, 16), "X")) // close
		{
			menu_show = 0;
		}
		
		int lpodarok = 0;
		
		for (int jj = 0; jj < 2; jj++)
		{
			for (int kk = 0; kk < 4; kk++)
			{
				
				if (podarok_texture[lpodarok])
				{
					GUI.DrawTexture(new Rect(30 + (kk * 135), 30 + jj * 150, 128, 128), podarok_texture[lpodarok]); // image
					
					string qqq = string.Format(Global.str_bay, podarok_cost[lpodarok]);
					if (GUI.Button(new Rect(30 + (kk * 135), 30 + jj * 150 + 110, 100, 30), qqq)) // buy
					{
						if (Global.num_monet >= podarok_cost[lpodarok])
						{
							menu_show = 3;
							if (!frends_init_global)
							{
								SocialManager.GetFriendsInfo(); // запрос на друзей кое где используется!!! :-)
								frends_init_global = true;
							}
							podarok_select = lpodarok;
						}
						else
						{
							string ss = string.Format(Global.str_shop_moneyno, (Global.num_monet - podarok_cost[lpodarok]));
							str_windows = ss;
						}
					}
				}
				else
				{
					
					DrawLoadingIcon(35 + (kk * 135) + 64, 30 + jj * 135 + 64, 0);
					
				}
				
				lpodarok++;
			}
		}
		
	}

	// Inappsmarket
	private void OnInAppRequest(UnionAssets.FLE.CEvent e) {
		// Shows a popup for the requested product id and reports a successful resolution back to
		// the ad controller.
		string productId = (string)e.data;
		AN_PoupsProxy.showMessage("In App Request", "In App Request for product Id: " + productId + " received");
		SA_Singleton<AndroidAdMobController>.instance.RecordInAppResolution(GADInAppResolution.RESOLUTION_SUCCESS);
	}

	// InterSiatsials
	void StartInterstitialAd() {
		SA_Singleton<AndroidAdMobController>.instance.StartInterstitialAd();
	}
	
	void LoadInterstitialAd() {
		SA_Singleton<AndroidAdMobController>.instance.LoadInterstitialAd();
	}
	
	void ShowInterstitialAd() {
		SA_Singleton<AndroidAdMobController>.instance.ShowInterstitialAd();
	}

	/// <summary>
	/// Each creator replaces banner1 with a new banner; the B1 methods below need one of them to
	/// have run first.
	/// </summary>
	void CreateBannerCustomPos() {
		banner1 = SA_Singleton<AndroidAdMobController>.instance.CreateAdBanner(300, 100, GADBannerSize.BANNER);
	}
	
	void CreateBannerUpperRight() {
		banner1 = SA_Singleton<AndroidAdMobController>.instance.CreateAdBanner(TextAnchor.UpperRight, GADBannerSize.BANNER);
	}
	
	void CreateBannerUpperCneter() {
		banner1 = SA_Singleton<AndroidAdMobController>.instance.CreateAdBanner(TextAnchor.UpperCenter, GADBannerSize.BANNER);
	}
	
	void CreateBannerBottomLeft() {
		banner1 = SA_Singleton<AndroidAdMobController>.instance.CreateAdBanner(TextAnchor.LowerLeft, GADBannerSize.BANNER);
	}
	
	void CreateBannerBottomCenter() {
		banner1 = SA_Singleton<AndroidAdMobController>.instance.CreateAdBanner(TextAnchor.LowerCenter, GADBannerSize.BANNER);
	}
	
	void CreateBannerBottomRight() {
		banner1 = SA_Singleton<AndroidAdMobController>.instance.CreateAdBanner(TextAnchor.LowerRight, GADBannerSize.BANNER);
	}
	
	void B1Hide() {
		banner1.Hide();
	}
	
	void B1Show () {
		banner1.Show();
	}
	
	void B1Refresh() {
		banner1.Refresh();
	}

	/// <summary>
	/// Destroys banner1 by id and nulls the reference, so a creator must run again before B1Show,
	/// B1Hide or B1Refresh.
	/// </summary>
	void B1Destrouy() {
		SA_Singleton<AndroidAdMobController>.instance.DestroyBanner(banner1.id);
		banner1 = null;
	}
	
	// SmartBanners
	
	void SmartTOP() {
		banner2 = SA_Singleton<AndroidAdMobController>.instance.CreateAdBanner(TextAnchor.UpperCenter, GADBannerSize.SMART_BANNER);
	}
	
	/// <summary>
	/// Bottom-centered smart banner made in Start; GameApiAndroid shows it every frame and
	/// refreshes it.
	/// </summary>
	void SmartBottom() {
		banner2 = SA_Singleton<AndroidAdMobController>.instance.CreateAdBanner(TextAnchor.LowerCenter, GADBannerSize.SMART_BANNER);
	}
	
	void B2Hide() {
		banner2.Hide();
	}
	
	void B2Show() {
		banner2.Show();
	}

	void B2Refresh() {
		banner2.Refresh();
	}
	
	void B2Destrouy() {
		SA_Singleton<AndroidAdMobController>.instance.DestroyBanner(banner2.id);
		banner2 = null;
	}

	//Actions
	
	private void ChnagePostToMiddle() {
		banner1.SetBannerPosition(TextAnchor.MiddleCenter);
	}

	/// <summary>
	/// Sends to the leaderboard only while connected; otherwise the score is not queued.
	/// </summary>
	private void SubmitScore(int score) {
		if (GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED) {
			SA_Singleton<GooglePlayManager>.instance.SubmitScoreById(LEADERBOARD_ID, score);
		}
	}

	//--------------------------------------
	// EVENTS
	//--------------------------------------
	
	private void OnPlayerDisconnected() {
		SA_StatusBar.text  = "Player Disconnected";
		playerLabel = "Player Disconnected";
	}
	
	/// <summary>
	/// Changing playerLabel from its first value is what lets GameApiAndroid show the avatar.
	/// </summary>
	private void OnPlayerConnected() {
		SA_StatusBar.text  = "Player Connected";
		playerLabel = SA_Singleton<GooglePlayManager>.instance.player.name;
	}
	
	private void OnConnectionResult(UnionAssets.FLE.CEvent e) {
		GooglePlayConnectionResult result = e.data as GooglePlayConnectionResult;
		SA_StatusBar.text  = "Connection Resul:  " + result.code.ToString();
		Debug.Log(result.code.ToString());
		
	}
	
	/// <summary>
	/// After a submit, reloads the all-time top ten for both the global and the friends
	/// collections.
	/// </summary>
	private void OnScoreSubmited(UnionAssets.FLE.CEvent e) {
		GooglePlayResult response = e.data as GooglePlayResult;
		SA_StatusBar.text  = "Score Submit Resul:  " + response.message;
		SA_Singleton<GooglePlayManager>.instance.LoadTopScores(LEADERBOARD_ID, GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL, 10);
		SA_Singleton<GooglePlayManager>.instance.LoadTopScores(LEADERBOARD_ID, GPBoardTimeSpan.ALL_TIME, GPCollectionType.FRIENDS, 10);
	}
	//--------------------------------------
	// ADS LISTENERS
	//--------------------------------------
	
	private void OnInterstisialsLoaded() {
		// Set when an interstitial finishes loading and cleared when it opens, so a shown ad is
		// not shown again and GameApiAndroid preloads another.
		IsInterstisialsAdReady = true;
	}
	
	private void OnInterstisialsOpen() {
		IsInterstisialsAdReady = false;
	}
	


	#endregion

	#region dialog_box_with_three_buttons

	/// <summary>
	/// These wrappers call the Java object by method name and do nothing in the editor, where the
	/// bridge is never created.
	/// </summary>
	public void dialogBoxWithThreeButtons(string title, string message, string positiveButtonText, string negativeButtonText, string neutralButtonText, string iconName, string Tag) {
		if (!Application.isEditor)
			jo.Call("dialogBoxWithThreeButtons", title, message, positiveButtonText, negativeButtonText, neutralButtonText, iconName, Tag);
	}
	
	public void dialogBoxWithTwoButtons(string title, string message, string positiveButtonText, string negativeButtonText, string iconName, string Tag) {
		if (!Application.isEditor)
			jo.Call("dialogBoxWithTwoButtons", title, message, positiveButtonText, negativeButtonText, iconName, Tag);
	}

	public void dialogBoxWithOneButton(string title, string message, string positiveButtonText, string iconName, string Tag) {
		if (!Application.isEditor)
			jo.Call("dialogBoxWithOneButton", title, message, positiveButtonText, iconName, Tag);
	}

	public void toastLong(string message) {
		if (!Application.isEditor)
			jo.Call("toastLong", message);
	}

	public void toastShort(string message) {
		if (!Application.isEditor)
			jo.Call("toastShort", message);
	}

	/// <summary>
	/// The positive dialog button starts QuitGame after notifying listeners.
	/// </summary>
	public void pressedPositive(string Tag) {
		if (pressedPositiveEvent != null)
		{
			pressedPositiveEvent(Tag);
		}
		StartCoroutine("QuitGame");
	}

	public void pressedNegative(string Tag) {
		if (pressedNegativeEvent != null)
		{
			pressedNegativeEvent(Tag);
		}
		quit_one_send = false;
	}

	/// <summary>
	/// The neutral button submits the score and opens the leaderboards.
	/// </summary>
	public void pressedNeutral(string Tag) {
		if (pressedNeutralEvent != null)
		{
			pressedNeutralEvent(Tag);
		}
		ConnectSubmitScore();
		SA_Singleton<GooglePlayManager>.instance.showLeaderBoardsUI();
	}
	#endregion

	/// <summary>
	/// Static bridge handles made in Start on Android outside the editor and shared by all
	/// instances.
	/// </summary>
	private static AndroidJavaObject jo;
	private static AndroidJavaClass jc;
	public static Highscore instance;

	public GameObject avatar;
	private Texture defaulttexture;
	public GameObject namePlayerAndroid;
	public GameObject score;
	/// <summary>
	/// Interstitial preload flag used by GameApiAndroid and reset by QuitGame; see where it is read
	/// there.
	/// </summary>
	public int load_ads = 0;
	private bool IsInterstisialsAdReady = false;
	private string playerLabel;
	private string TplayerLabel;
	
	private bool quit_one_send;
	/// <summary>
	/// Set after the first connect attempt in ConnectSubmitScore so listeners are registered once.
	/// </summary>
	public bool connect_play;
	private float Time_AD = 0f;

	/// <summary>
	/// Leaderboard used by SubmitScore and OnScoreSubmited; the two ad unit ids below are passed to
	/// the ad controller in Start.
	/// </summary>
	private const string LEADERBOARD_ID = "YOUR_LEADERBOARD_ID";

	private const string MY_BANNERS_AD_UNIT_ID = "YOUR_BANNER_AD_UNIT_ID";
	private const string MY_INTERSTISIALS_AD_UNIT_ID = "YOUR_INTERSTITIAL_AD_UNIT_ID";
}
