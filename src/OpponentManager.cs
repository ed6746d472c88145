/*
 * Runs the opponent search screen before a match. Start fills the player side and prizes from the
 * scene chosen in GameData.SelectedScene and slides the panels in. It sends a "GetRandomUser"
 * request to the server. A coroutine waits a random time, reveals the rival name, then loads the
 * match scene. The server reply, when awaited, writes the rival's id, name and photo into
 * GameData. The name shown is whatever GameData.RivalName holds when the timer ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;
using System;

public class OpponentManager : MonoBehaviour {
	GameData GameData;
	public RectTransform Canvas;
	public Image SceneImage;
	public Image UserPhoto;
	public Image RivalPhoto;
	public GameObject Mask;
	public Text Awards;
	public Text PlayerName;
	public Text RivalName;
	public RectTransform BlaskEff;
	
	void Start () {
		GameData = GameData.instance;
		Resources.UnloadUnusedAssets();

		//blackout
		Canvas.FindChild("BlackEffect").GetComponent<Image>().DOColor(new Color(0f, 0f, 0f, 0f), 0.5f).SetEase(Ease.Linear);

		//gets selected scene image
		SceneImage.sprite = GameData.ScenesList[GameData.SelectedScene].SceneImage;
		
		//set player name
		PlayerName.GetComponent<Text>().text = GameData.UserData.UserName;

		//set awards
		if (GameData.GameMode == GameData.GameModes.Career) {
			// Career shows both the cash and the points prize. Other modes show the cash prize and
			// 0 points.
			Awards.GetComponent<Text>().text = GameData.ScenesList[GameData.SelectedScene].SceneCashPrize.ToString() + "\n\r" + GameData.ScenesList[GameData.SelectedScene].ScenePointsPrize.ToString();
		} else {
			Awards.GetComponent<Text>().text = GameData.ScenesList[GameData.SelectedScene].SceneCashPrize.ToString() + "\n\r0";
		}

		//set panels outside of the screen before the animation
		UserPhoto.transform.parent.GetComponent<RectTransform>().localPosition = new Vector3(-Screen.width/2, 0);
		RivalPhoto.transform.parent.GetComponent<RectTransform>().localPosition = new Vector3(Screen.width/2, 0);
		Awards.transform.parent.GetComponent<RectTransform>().localPosition = new Vector3(0, -Screen.height/2);

		//animation
		UserPhoto.transform.parent.GetComponent<RectTransform>().DOAnchorPosX(-20, 0.25f);
		RivalPhoto.transform.parent.GetComponent<RectTransform>().DOAnchorPosX(20, 0.25f);
		Awards.transform.parent.GetComponent<RectTransform>().DOAnchorPosY(-100, 0.25f);

		//set user photo from previously probed fb photo
		UserPhoto.sprite = GameData.UserPhoto;

		//animate mask
		Mask.transform.Find("Image").GetComponent<RectTransform>().DOAnchorPosY(-960f, 0.5f).SetLoops(-1).SetEase(Ease.Linear);

		//find random rival user
		GameData.ServerCommand srvCmd = new GameData.ServerCommand();
		srvCmd.Command = "GetRandomUser";
		srvCmd.UserFBID = GameData.UserData.UserFBID;
		byte[] postData = System.Text.Encoding.UTF8.GetBytes(JsonUtility.ToJson(srvCmd));
		WWW RandomUser = new WWW(GameData.serverURL, postData, GameData.Header);

		// Integer Range excludes the top value, so the search lasts 4 to 9 whole seconds.
		StartCoroutine(SearchingTimer(UnityEngine.Random.Range(4, 10)));
		//in race mode we only sometimes look for a fb registred user, in career mode always
		if (UnityEngine.Random.Range(1, 10)/2 == 2 || GameData.GameMode == GameData.GameModes.Career) {
			//wait for server responce
			StartCoroutine(GameData.WaitForRequest(RandomUser, (result) => {
				// A reply counts as valid only if it is non-empty and has no "error" text.
				// Otherwise the rival is named "Guest (Rival)".
				if (!result.Contains("error") && !String.IsNullOrEmpty(result)) {
					GameData.RivalFBID = JsonUtility.FromJson<RivalData>(result).UserFBID;
					GameData.RivalName = JsonUtility.FromJson<RivalData>(result).UserName;

					//try to obtain rival fb photo
					StartCoroutine(GameData.LoadUserImage(GameData.RivalFBID, (sprite) => {
						GameData.RivalPhoto = sprite;
						RivalPhoto.sprite = GameData.RivalPhoto;
					}));
				} else {
					GameData.RivalName = "Guest (Rival)";
					RivalName.GetComponent<Text>().text = GameData.RivalName;
				}
			}));
		}
	}

	[Serializable]
	public class RivalData {
		public string UserName;
		public string UserFBID;
	}

	IEnumerator SearchingTimer (int time) {
		//wait some random time
		yield return new WaitForSeconds(time);

		//show oponent name, remove the searching animation
		Destroy(Mask);
		RivalName.GetComponent<Text>().text = GameData.RivalName;

		AudioManager.instance.PlaySoundEffect(AudioManager.SoundEffects.Winner);
		// After a 1 s delay, the name pulses to 1.1× for 6 yoyo steps of 0.12 s, 0.72 s in all.
		// The even count ends at normal size, and then the selected match scene loads.
		RivalName.transform.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.12f).SetLoops(6, LoopType.Yoyo).OnComplete(() => {
			SceneManager.LoadScene(GameData.ScenesList[GameData.SelectedScene].SceneName);
		}).SetDelay(1);
	}
}
