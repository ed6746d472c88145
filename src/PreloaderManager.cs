using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The first scene's script. Other scenes come back here through GameData.OutsideCommand: none at the
/// start, "FBCONNECT" to log in to Facebook, "NOINTERNET" to say that there is no connection. Each ends
/// in the menu.
/// </summary>
public class PreloaderManager : MonoBehaviour {
	GameData GameData;

	public Text StatusText;

	void Start () {
		GameData = GameData.instance;
		string command = GameData.OutsideCommand;
		// Cleared once read, so that the next visit starts clean.
		GameData.OutsideCommand = null;

		if (command == "FBCONNECT") {
			StatusText.text = "Connecting to Facebook...";
			FB.LogInWithReadPermissions(new List<string> { "public_profile", "user_friends" }, OnLogin);
		} else if (command == "NOINTERNET") {
			StatusText.text = "No internet connection";
			StartCoroutine(OpenMenu(2f));
		} else {
			FB.Init(() => {
				GameData.isOnline = Application.internetReachability != NetworkReachability.NotReachable;
				GameData.isFBConnected = FB.IsLoggedIn;
				SceneManager.LoadScene("MenuScene");
			});
		}
	}

	void OnLogin (FacebookResult result) {
		if (result.Cancelled || !string.IsNullOrEmpty(result.Error)) {
			SceneManager.LoadScene("MenuScene");
			return;
		}
		// The login bonus is offered only to a player who never had a Facebook id.
		GameData.FBFirstLogin = string.IsNullOrEmpty(GameData.UserData.UserFBID);
		GameData.isFBConnected = true;
		GameData.UserData.UserFBID = result.AccessToken.UserId;

		FB.API("/me?fields=name", HttpMethod.GET, me => {
			GameData.UserData.UserName = me.ResultDictionary["name"].ToString();
			// Run by GameData, so the photo still arrives after this scene is gone.
			GameData.StartCoroutine(GameData.LoadUserImage(GameData.UserData.UserFBID, photo => { GameData.UserPhoto = photo; }));
			GameData.SaveUserData();
			SceneManager.LoadScene("MenuScene");
		});
	}

	IEnumerator OpenMenu (float delay) {
		yield return new WaitForSeconds(delay);
		SceneManager.LoadScene("MenuScene");
	}
}
