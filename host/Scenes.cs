/*
 * Builds in code each scene that the game's scripts load, and registers one builder per scene name
 * with SceneManager so that loading that name runs it. Each builder makes objects with the Make
 * helpers, puts them into the managers' public fields the way inspector bindings would, and hooks
 * button listeners to manager methods. The builders depend on order: RoomSelector reads
 * GameData.instance, which only the GameData made by the preloader builder sets. Objects made
 * inactive, and all below them, are skipped by Program's Find and Show, so show, click and set
 * cannot reach them.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// What the scene files would hold: one builder per scene that the scripts load, each making just the
/// objects that the scripts bind or look up, named after them, with buttons wired as the scene's OnClick
/// would be. Art is blank.
/// </summary>
public static class Scenes {
	/// <summary>
	/// The keys must match the names the scripts pass to LoadScene, such as "MenuScene" in
	/// PreloaderManager; this has to run before the first load, as Program.Main does.
	/// </summary>
	public static void Register () {
		SceneManager.sceneBuilders["PreloaderScene"] = Preloader;
		SceneManager.sceneBuilders["MenuScene"] = Menu;
		SceneManager.sceneBuilders["RoomSelectorScene"] = RoomSelector;
		SceneManager.sceneBuilders["OpponentsScene"] = Opponents;
		SceneManager.sceneBuilders["GameOverScene"] = GameOver;
	}

	/// <summary>
	/// The parent is set before the active flag; with active false, Program.Search stops at this
	/// object, so neither it nor its children can be found or shown.
	/// </summary>
	static GameObject Make (string name, Transform parent = null, bool active = true) {
		var made = new GameObject(name);
		made.transform.parent = parent;
		made.SetActive(active);
		return made;
	}

	static T Make<T> (string name, Transform parent = null) where T : Component, new() {
		return Make(name, parent).AddComponent<T>();
	}

	/// <summary>
	/// A button with no listener is still listed as [button], and clicking it runs nothing and
	/// prints nothing.
	/// </summary>
	static Button MakeButton (string name, Transform parent, Action onClick = null) {
		var button = Make<Button>(name, parent);
		if (onClick != null) {
			button.onClick.AddListener(onClick);
		}
		return button;
	}

	/// <summary>
	/// The name is what show output prints for a renderer's main texture, so blank textures can
	/// still be told apart.
	/// </summary>
	static Texture2D Blank (string name) {
		return new Texture2D(1, 1, TextureFormat.DXT1, false) { name = name };
	}

	/// <summary>
	/// For example, Room("StreetCourt", 0, 200, 50, 100) gives a room with id 0, a 200 cash prize,
	/// 50 points and a 100 entry fee.
	/// </summary>
	static GameData.GameScene Room (string name, int id, int cash, int points, int fee) {
		return new GameData.GameScene { SceneName = name, SceneId = id, SceneCashPrize = cash, ScenePointsPrize = points, SceneEntryFee = fee, SceneImage = Sprite.Create(Blank(name), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f)) };
	}

	// GameData and AudioManager live here and are kept across scenes; copies made by a later visit go.
	static void Preloader () {
		var data = Make<GameData>("GameData");
		// The first entry is the practice court, the second the 1-vs-1 court; all are career rooms.
		data.ScenesList = new[] { Room("StreetCourt", 0, 200, 50, 100), Room("SchoolGym", 1, 1000, 200, 500), Room("ArenaFinal", 2, 10000, 1000, 5000) };
		data.Balls = new[] { new GameData.Ball { Texture = Blank("Ball0") }, new GameData.Ball { Texture = Blank("Ball1") }, new GameData.Ball { Texture = Blank("Ball2") } };
		data.shareLink = "https://example.com/ballgame";

		var audio = Make<AudioManager>("AudioManager");
		audio.MusicSource = Make<AudioSource>("MusicSource", audio.transform);
		audio.EffectSource = Make<AudioSource>("EffectSource", audio.transform);
		// Each public AudioClip field of AudioManager gets a clip named after the field, so a clip
		// field added there is filled here with no change.
		foreach (var field in typeof(AudioManager).GetFields()) {
			if (field.FieldType == typeof(AudioClip)) {
				field.SetValue(audio, new AudioClip { name = field.Name });
			}
		}

		// StatusText sits under the Preloader object, so show lists it there with the status line
		// that PreloaderManager writes.
		var preloader = Make<PreloaderManager>("Preloader");
		preloader.StatusText = Make<Text>("StatusText", preloader.transform);
	}

	static void Menu () {
		var menu = Make<MenuManager>("MenuManager");
		// The chained assignment makes the local canvas and MainCanvas the same transform, the
		// parent of every panel below.
		var canvas = menu.MainCanvas = Make("MainCanvas").transform;
		menu.ObjectCamera = Make<Camera>("ObjectCamera");
		menu.GuiBall = Make("GuiBall");
		menu.GuiBall.AddComponent<Renderer>();
		menu.GuiBall.AddComponent<Rigidbody>();

		menu.TopPanel = Make("TopPanel", canvas).transform;
		menu.PointsText = Make<Text>("PointsText", menu.TopPanel);
		menu.CashText = Make<Text>("CashText", menu.TopPanel);
		// The method group is bound to this MenuManager instance at build time; the field keeps
		// the button's transform, not the Button.
		menu.FreeCashButton = MakeButton("FreeCashButton", menu.TopPanel, menu.ShowFreeCashPanel).gameObject.transform;
		Make("Rays", menu.FreeCashButton);
		Make("MoneyIcon", menu.FreeCashButton);
		menu.ProfileButton = MakeButton("ProfileButton", menu.TopPanel, menu.ShowProfile).gameObject.transform;
		menu.FBConnect = MakeButton("FBConnect", menu.TopPanel);

		menu.MainMenu = Make("MainMenu", canvas).transform;
		menu.CareerButton = MakeButton("CareerButton", menu.MainMenu, menu.StartCareer).gameObject.transform;
		menu.OneToOneButton = MakeButton("OneToOneButton", menu.MainMenu, menu.StartOneToOne).gameObject.transform;
		MakeButton("PracticeButton", menu.MainMenu, menu.StartPractice);
		// Made inactive, so PreviousBall and NextBall cannot be clicked until MenuManager
		// activates the panel.
		menu.ChangeBallPanel = Make("ChangeBallPanel", canvas, false).transform;
		MakeButton("PreviousBall", menu.ChangeBallPanel, () => menu.ChangeBall(false));
		MakeButton("NextBall", menu.ChangeBallPanel, () => menu.ChangeBall(true));

		menu.BottomPanel = Make("BottomPanel", canvas).transform;
		menu.LeaderBoardButton = MakeButton("LeaderBoardButton", menu.BottomPanel, () => menu.ShowLeaderboard(true)).gameObject.transform;
		menu.ShopButton = MakeButton("ShopButton", menu.BottomPanel, menu.ShowShop).gameObject.transform;
		MakeButton("SettingsButton", menu.BottomPanel, menu.ShowSettings);

		menu.DialogBG = Make("DialogBG", canvas, false);
		menu.CollectDialog = Make("CollectDialog", canvas, false);
		// The collect button gets no listener here, and the dialog above it starts inactive.
		var collect = MakeButton("CollectButton", menu.CollectDialog.transform).gameObject.transform;
		Make<Text>("Text", collect);
		Make("Rays", collect);
		Make<ParticleSystem>("CashEffect", menu.CollectDialog.transform);
		menu.FBInfoDialog = Make("FBInfoDialog", canvas, false);
		MakeButton("LaterButton", menu.FBInfoDialog.transform);
		MakeButton("FBConnect", menu.FBInfoDialog.transform);

		// The dialogs are prefabs: kept under an inactive holder, out of the frames, and copied when shown.
		// Settings and Shop hold nothing of this project's.
		var prefabs = Make("Prefabs", null, false).transform;
		// Since the holder is inactive, show lists nothing beneath it, and click or set cannot
		// find these dialogs; only their copies, once shown, are reachable.
		menu.SettingsDialog = Make("SettingsDialog", prefabs);
		menu.ShopDialog = Make("ShopDialog", prefabs);
		menu.FreeCashDialog = FreeCashDialog(prefabs);
		menu.ProfileDialog = ProfileDialog(prefabs);
		menu.LeaderboardDialog = LeaderboardDialog(prefabs);
	}

	static GameObject FreeCashDialog (Transform prefabs) {
		var dialog = Make<FreeCashController>("FreeCashDialog", prefabs);
		// The rewards FreeCashController pays, in cash: for example, 100 an hour, 1000 a day and
		// 10000 for connecting.
		dialog.HourlyReward = 100;
		dialog.DailyReward = 1000;
		dialog.VideoReward = 100;
		dialog.ConnectReward = 10000;
		dialog.ShareReward = 500;
		dialog.InviteRewardPerFriend = 100;
		dialog.HourlyBonus = RewardItem("HourlyBonus", dialog.transform);
		dialog.DailyBonus = RewardItem("DailyBonus", dialog.transform);
		dialog.WatchVideo = RewardItem("WatchVideo", dialog.transform);
		dialog.ConnectFB = RewardItem("ConnectFB", dialog.transform);
		dialog.ShareFB = RewardItem("ShareFB", dialog.transform);
		dialog.InviteFB = RewardItem("InviteFB", dialog.transform);
		dialog.MoneyEffect = Make("MoneyEffect", dialog.transform);
		dialog.MoneyEffect.AddComponent<ParticleSystem>();
		MakeButton("Back", dialog.transform);
		return dialog.gameObject;
	}

	/// <summary>
	/// Each item holds ItemIcon with a Reward text, and a Collect button with its label; since Find
	/// matches by path ending, "HourlyBonus/Collect" reaches a shown copy's button.
	/// </summary>
	static RectTransform RewardItem (string name, Transform dialog) {
		var item = Make(name, dialog).transform;
		Make<Text>("Reward", Make("ItemIcon", item).transform);
		Make<Text>("Text", MakeButton("Collect", item).transform).text = "Collect";
		return item;
	}

	static GameObject ProfileDialog (Transform prefabs) {
		var profile = Make<ProfileController>("ProfileDialog", prefabs);
		profile.UserPhoto = Make<Image>("UserPhoto", profile.transform);
		profile.UserName = Make<Text>("UserName", profile.transform);
		profile.UserRank = Make<Text>("UserRank", profile.transform);
		profile.ProfileStats = Make<Text>("ProfileStats", profile.transform);
		profile.FBConnect = MakeButton("FBConnect", profile.transform);
		MakeButton("Back", profile.transform);
		return profile.gameObject;
	}

	static GameObject LeaderboardDialog (Transform prefabs) {
		var board = Make<LeaderboardController>("LeaderboardDialog", prefabs);
		board.ContentHolder = Make("ContentHolder", board.transform).transform;
		MakeButton("Back", board.transform);
		// The row prefab sits under the inactive holder next to the dialogs, not inside the
		// dialog, and is handed over through UserItemPrefab.
		var row = Make<LeaderboartItemLoader>("UserItem", prefabs);
		row.UserRank = Make<Text>("UserRank", row.transform);
		row.UserImage = Make<Image>("UserImage", row.transform);
		row.UserName = Make<Text>("UserName", row.transform);
		row.UserScore = Make<Text>("UserScore", row.transform);
		board.UserItemPrefab = row.gameObject;
		return board.gameObject;
	}

	static void RoomSelector () {
		var rooms = Make<RoomsManager>("RoomsManager");
		rooms.FreeCashButton = MakeButton("FreeCashButton", rooms.transform).gameObject.transform;
		// One card per room in ScenesList, with ID as its index; with the preloader's three rooms
		// this makes Room0, Room1 and Room2.
		for (int id = 0; id < GameData.instance.ScenesList.Length; id++) {
			var card = Make<RoomItemController>("Room" + id, rooms.transform);
			card.ID = id;
			// The Button is added without a listener and is left to the card's own controller.
			card.gameObject.AddComponent<Button>();
			Make("Rays", Make<Text>("CashPrize", card.transform).transform);
			Make<Text>("PointsPrize", card.transform);
			var fees = Make<Image>("Fees", card.transform);
			// 40% black; show prints the colour because it is not white.
			fees.color = new Color(0f, 0f, 0f, 0.4f);
			Make<Text>("FeeText", fees.transform);
			Make<Image>("Image", card.transform);
		}
	}

	static void Opponents () {
		var opponents = Make<OpponentManager>("OpponentManager");
		var canvas = opponents.Canvas = Make("Canvas").transform;
		// Fully opaque black, which show prints after the image.
		Make<Image>("BlackEffect", canvas).color = new Color(0f, 0f, 0f, 1f);
		opponents.SceneImage = Make<Image>("SceneImage", canvas);
		var player = Make("PlayerPanel", canvas).transform;
		opponents.UserPhoto = Make<Image>("UserPhoto", player);
		opponents.PlayerName = Make<Text>("PlayerName", player);
		var rival = Make("RivalPanel", canvas).transform;
		opponents.RivalPhoto = Make<Image>("RivalPhoto", rival);
		opponents.RivalName = Make<Text>("RivalName", rival);
		opponents.Mask = Make("Mask", rival);
		Make("Image", opponents.Mask.transform);
		opponents.Awards = Make<Text>("Awards", Make("AwardsPanel", canvas).transform);
	}

	static void GameOver () {
		var over = Make<GameOverController>("GameOverController");
		var canvas = over.Canvas = Make("Canvas").transform;
		Make<Image>("BlackEffect", canvas).color = new Color(0f, 0f, 0f, 1f);
		over.SceneImage = Make<Image>("SceneImage", canvas);
		var player = Make("PlayerPanel", canvas).transform;
		over.UserPhoto = Make<Image>("UserPhoto", player);
		over.PlayerName = Make<Text>("PlayerName", player);
		over.PlayerScore = Make<Text>("PlayerScore", player);
		var rival = Make("RivalPanel", canvas).transform;
		over.RivalPhoto = Make<Image>("RivalPhoto", rival);
		over.RivalName = Make<Text>("RivalName", rival);
		over.RivalScore = Make<Text>("RivalScore", rival);
		over.WinnerText = Make<Text>("WinnerText", canvas);
		// The static labels are set here, as the scene file would hold them.
		over.WinnerText.text = "WINNER";
		var awards = Make("AwardsPanel", canvas).transform;
		over.Awards = Make<Text>("Awards", awards);
		Make<ParticleSystem>("MoneyParticlePlayer", over.Awards.transform);
		Make<ParticleSystem>("MoneyParticleRival", over.Awards.transform);
		Make<Text>("Text", awards).text = "PRIZE";
		// Made inactive, so "click Menu" or "click PlayAgain" prints "no button to click" until
		// GameOverController activates the holder.
		var buttons = Make("Buttons", awards, false).transform;
		MakeButton("Menu", buttons, over.GoToMenu);
		MakeButton("PlayAgain", buttons, over.PlayAgain);
	}
}
