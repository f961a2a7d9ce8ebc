// Stand-in of the outside Android plug-in (dialogs, Google Play games services, AdMob ads): none
// of those services can run here. The stand-ins keep what the game asks them for, log it, and
// dispatch the events the game listens for. No ad purchase is ever made by itself.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnionAssets.FLE;

namespace UnionAssets.FLE
{
	public class CEvent
	{
		public string name;
		public object data;
		public CEvent(string name, object data) { this.name = name; this.data = data; }
	}

	public class EventDispatcher
	{
		readonly List<(string name, Delegate listener)> listeners = new List<(string, Delegate)>();
		public void addEventListener(string eventName, Action listener) { listeners.Add((eventName, listener)); }
		public void addEventListener(string eventName, Action<CEvent> listener) { listeners.Add((eventName, listener)); }
		public void removeEventListener(string eventName, Action listener) { listeners.Remove((eventName, listener)); }
		public void removeEventListener(string eventName, Action<CEvent> listener) { listeners.Remove((eventName, listener)); }

		public void dispatch(string eventName, object data = null)
		{
			foreach (var l in listeners.FindAll(l => l.name == eventName))
			{
				if (l.listener is Action a) a();
				else ((Action<CEvent>)l.listener)(new CEvent(eventName, data));
			}
		}
	}
}

public class SA_Singleton<T> where T : new()
{
	static T one;
	public static bool IsDestroyed { get { return one == null; } }
	public static T instance { get { if (one == null) one = new T(); return one; } }
	public static void Destroy() { one = default(T); }
}

public enum GPConnectionState { STATE_DISCONNECTED, STATE_CONNECTING, STATE_CONNECTED }
public enum GPBoardTimeSpan { ALL_TIME, WEEK, TODAY }
public enum GPCollectionType { GLOBAL, FRIENDS }
public enum GADBannerSize { BANNER, SMART_BANNER }
public enum GADInAppResolution { RESOLUTION_SUCCESS, RESOLUTION_FAILURE }

public class GooglePlayConnectionResult
{
	public int code;
}

public class GooglePlayResult
{
	public string message;
}

public class GPPlayer
{
	public string name;
	public Texture2D icon;
}

public class AndroidNativeSettings
{
	public static readonly AndroidNativeSettings Instance = new AndroidNativeSettings();
	public bool EnableGamesAPI;
}

public class GooglePlayConnection : EventDispatcher
{
	public static GPConnectionState state = GPConnectionState.STATE_DISCONNECTED;

	public void connect()
	{
		Debug.Log("google play connect " + SA_Singleton<GooglePlayManager>.instance.player.name);
		state = GPConnectionState.STATE_CONNECTED;
		// Connects and dispatches player_connected within the call; the plug-in's sign-in finishes
		// later, asynchronously.
		dispatch("player_connected");
	}
}

public class GooglePlayManager : EventDispatcher
{
	public GPPlayer player = new GPPlayer();
	readonly Dictionary<string, int> scores = new Dictionary<string, int>();

	public void SubmitScoreById(string leaderboardId, int score)
	{
		scores.TryGetValue(leaderboardId, out int best);
		scores[leaderboardId] = Math.Max(best, score);
		Debug.Log("google play submit " + score + " to " + leaderboardId + ", best " + scores[leaderboardId]);
		dispatch("score_submited", new GooglePlayResult { message = "submitted " + score });
	}

	/// <summary>
	/// Only logs: the plug-in requests the scores from Google Play, while here nothing is loaded or
	/// dispatched.
	/// </summary>
	public void LoadTopScores(string leaderboardId, GPBoardTimeSpan span, GPCollectionType collection, int maxResults)
	{
		Debug.Log("google play top " + maxResults + " " + collection + " of " + leaderboardId);
	}

	/// <summary>
	/// Only logs; the plug-in opens Google Play's leaderboard screen.
	/// </summary>
	public void showLeaderBoardsUI() { Debug.Log("google play leaderboards"); }
}

public class GoogleMobileAdBanner
{
	public int id;
	bool visible;
	public void Show() { if (!visible) Debug.Log("banner " + id + " shown"); visible = true; }
	public void Hide() { if (visible) Debug.Log("banner " + id + " hidden"); visible = false; }
	public void Refresh() { Debug.Log("banner " + id + " refreshed"); }
	public void SetBannerPosition(TextAnchor anchor) { Debug.Log("banner " + id + " moved to " + anchor); }
}

public class AndroidAdMobController : EventDispatcher
{
	public string bannerUnitId, interstitialUnitId;
	int banners;

	public void Init(string adUnitId) { bannerUnitId = adUnitId; }
	public void SetInterstisialsUnitID(string adUnitId) { interstitialUnitId = adUnitId; }

	public GoogleMobileAdBanner CreateAdBanner(TextAnchor anchor, GADBannerSize size)
	{
		Debug.Log("banner " + (banners + 1) + " created " + size + " at " + anchor);
		return new GoogleMobileAdBanner { id = ++banners };
	}

	public GoogleMobileAdBanner CreateAdBanner(int x, int y, GADBannerSize size)
	{
		Debug.Log("banner " + (banners + 1) + " created " + size + " at " + x + "," + y);
		return new GoogleMobileAdBanner { id = ++banners };
	}

	public void DestroyBanner(int id) { Debug.Log("banner " + id + " destroyed"); }
	public void LoadInterstitialAd() { Debug.Log("interstitial loaded"); dispatch("on_interstitial_ad_loaded"); }
	public void ShowInterstitialAd() { Debug.Log("interstitial shown " + interstitialUnitId); dispatch("on_interstitial_ad_opened"); }
	public void StartInterstitialAd() { LoadInterstitialAd(); ShowInterstitialAd(); }
	public void RecordInAppResolution(GADInAppResolution resolution) { Debug.Log("in-app resolution " + resolution); }
}

public static class AN_PoupsProxy
{
	/// <summary>
	/// Only logs; the plug-in shows a native Android dialog.
	/// </summary>
	public static void showMessage(string title, string message) { Debug.Log("popup " + title + ": " + message); }
}

public static class SA_StatusBar
{
	public static string text { set { Debug.Log("status " + value); } }
}
