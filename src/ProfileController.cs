/*
 * Runs the profile panel. Start fills it from GameData.UserData and slides it in from the right
 * edge. The Back button and the Escape key run the same close: a sound, a slide out, then
 * GameData.UpdateGui set to true before the panel destroys itself. MenuManager's FixedUpdate picks
 * up that flag to refresh the menu and re-enable its camera.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class ProfileController : MonoBehaviour {
	GameData GameData;

	public Text ProfileStats;
	public Text UserName;
	public Text UserRank;
	public Button FBConnect;
	public Image UserPhoto;

	void Update () {
		if (Input.GetKeyDown(KeyCode.Escape)) {
			AudioManager.instance.PlaySoundEffect(AudioManager.SoundEffects.Dialog);
			// Escape is checked every frame, so it works as a second way to close besides the Back
			// button.
			GetComponent<RectTransform>().DOAnchorPosX(Screen.width, 0.3f).OnComplete(() => {
				GameData.UpdateGui = true;
				Destroy(gameObject);
			});
		}
	}

	void Start () {
		GameData = GameData.instance;
		DOTween.Init (false, true);
		UserPhoto.sprite = GameData.UserPhoto;

		//animation
		GetComponent<RectTransform>().localPosition = new Vector3(Screen.width, 0);

		//stats
		ProfileStats.text = 
			GameData.UserData.Points.ToString() + "\r\n\r\n" + 
			GameData.UserData.Cash.ToString() + "\r\n\r\n" + 
			GameData.UserData.Winings.ToString() + "\r\n\r\n" + 
			GameData.UserData.Played.ToString() + "\r\n\r\n" + 
			(GameData.UserData.Played > 0 ? ((float)GameData.UserData.Winings/GameData.UserData.Played*100f).ToString("0.##") : "0") + "%" + "\r\n\r\n" + 
			GameData.UserData.RaceRecord.ToString();

		//public name (show name, rank and photo)
		UserName.text = GameData.UserData.UserName;
		UserPhoto.sprite = GameData.UserPhoto;

		//show / hide facebook connect button
		if (GameData.isFBConnected) {
			FBConnect.gameObject.SetActive(false);
			UserRank.gameObject.SetActive(true);
			// Ranks from 1 to 998 show as the number. 0, negative values and 999 or more show
			// "999+".
			UserRank.GetComponent<Text>().text = GameData.UserData.Rank > 0 && GameData.UserData.Rank < 999 ? GameData.UserData.Rank.ToString() : "999+";
		} else {
			FBConnect.gameObject.SetActive(true);
			UserRank.gameObject.SetActive(false);
			FBConnect.onClick.AddListener(()=>{
                GameData.OutsideCommand = "FBCONNECT";
                SceneManager.LoadScene("PreloaderScene");
			});
		}

		//back button
		transform.Find("Back").GetComponent<Button>().onClick.AddListener(() => {
			AudioManager.instance.PlaySoundEffect(AudioManager.SoundEffects.Dialog);
			GetComponent<RectTransform>().DOAnchorPosX(Screen.width, 0.3f).OnComplete(() => {
				GameData.UpdateGui = true;
				Destroy(gameObject);
			});
		});

		//animation
		GetComponent<RectTransform>().DOAnchorPosX(0, 0.15f);
	}
}
