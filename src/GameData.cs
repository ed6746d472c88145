using System;
using System.Collections;
using System.Collections.Generic;
using GoogleMobileAds.Api;
using UnityEngine;

/// <summary>
/// The game's data, kept across scenes: the player's saved figures and settings, the scene and ball
/// lists, the current match, the server address and the ads. Other scripts reach it through the static
/// instance.
/// </summary>
public class GameData : MonoBehaviour {
	public static GameData instance;

	public enum GameModes { Offline, Race, Career }

	[Serializable]
	public class PlayerData {
		public int Cash = 1000;
		public int Points;
		public int Winings;
		public int Played;
		public int RaceRecord;
		public int Rank;
		public int UserBall;
		public string OpenBalls = "0";
		public string UserName = "Guest";
		public string UserFBID = "";
		// Stored in the "dd-MM-yyyy HH:mm" form that FreeCashController parses; a new player's are long past.
		public string HourlyRewarded = "01-01-2000 00:00";
		public string DailyRewarded = "01-01-2000 00:00";
	}

	[Serializable]
	public class GameScene {
		public string SceneName;
		public Sprite SceneImage;
		public int SceneCashPrize;
		public int ScenePointsPrize;
		public int SceneEntryFee;
		public int SceneId;
	}

	[Serializable]
	public class Ball {
		public Texture Texture;
	}

	[Serializable]
	public class ServerCommand {
		public string Command;
		public string UserFBID;
		public string UserName;
		public int Points;
	}

	public PlayerData UserData;
	public float Music;
	public float Sounds;

	public GameScene[] ScenesList;
	public Ball[] Balls;

	public GameModes GameMode;
	public int SelectedScene;
	public int PlayerScore;
	public int RivalScore;
	public string RivalName = "Guest (Rival)";
	public string RivalFBID = "0";
	public Sprite UserPhoto;
	public Sprite RivalPhoto;

	public bool isOnline;
	public bool isFBConnected;
	public bool FBFirstLogin;
	public bool UpdateGui;
	// Asks PreloaderScene for "FBCONNECT" or "NOINTERNET".
	public string OutsideCommand;

	public string serverURL;
	public Dictionary<string, string> Header = new Dictionary<string, string> { { "Content-Type", "application/json" } };
	public string shareLink;

	public int videoRewarded;
	public RewardBasedVideoAd rewardBasedVideo;
	public InterstitialAd interstitial;

	void Awake () {
		// The same pattern as AudioManager: the first instance survives scene loads, later copies go.
		if (instance == null) {
			DontDestroyOnLoad(gameObject);
			instance = this;
		} else if (instance != this) {
			Destroy(gameObject);
			return;
		}

		serverURL = Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? "http://127.0.0.1:8080/";
		UserData = JsonUtility.FromJson<PlayerData>(PlayerPrefs.GetString("UserData", "{}"));
		Music = PlayerPrefs.GetFloat("Music", 1f);
		Sounds = PlayerPrefs.GetFloat("Sounds", 1f);

		rewardBasedVideo = RewardBasedVideoAd.Instance;
		rewardBasedVideo.OnAdRewarded += (sender, reward) => { videoRewarded = (int)reward.Amount; };
		LoadRewardedAd();
		interstitial = new InterstitialAd("interstitial");
		interstitial.LoadAd(new AdRequest());
	}

	public void SaveUserData () {
		PlayerPrefs.SetString("UserData", JsonUtility.ToJson(UserData));
		PlayerPrefs.SetFloat("Music", Music);
		PlayerPrefs.SetFloat("Sounds", Sounds);

		// A connected player's points go to the server too, which answers the player's rank.
		if (isFBConnected) {
			var command = new ServerCommand { Command = "SaveUser", UserFBID = UserData.UserFBID, UserName = UserData.UserName, Points = UserData.Points };
			var www = new WWW(serverURL, System.Text.Encoding.UTF8.GetBytes(JsonUtility.ToJson(command)), Header);
			StartCoroutine(WaitForRequest(www, result => {
				int rank;
				if (int.TryParse(result, out rank)) {
					UserData.Rank = rank;
				}
			}));
		}
	}

	public void LoadRewardedAd () {
		rewardBasedVideo.LoadAd(new AdRequest(), "rewarded-video");
	}

	// Hands the callback the reply, or the error marked as such.
	public IEnumerator WaitForRequest (WWW www, Action<string> callback) {
		yield return www;
		callback(www.error == null ? www.text : "error: " + www.error);
	}

	public IEnumerator LoadUserImage (string fbid, Action<Sprite> result) {
		WWW www = new WWW("https://graph.facebook.com/" + fbid + "/picture?type=square&width=100&height=100");
		yield return www;

		if (www.error == null) {
			var tx = www.texture;
			result(Sprite.Create(tx, new Rect(0, 0, tx.width, tx.height), new Vector2(0.5f, 0.5f)));
		}
	}
}
