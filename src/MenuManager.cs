/*
 * Runs the main menu scene: Start slides the panels in, then fills the texts and ball skin, and
 * shows the login bonus on a first login. GameData.UpdateGui is a flag that other screens set.
 * FixedUpdate reads it and calls UpdateGui, which clears it. Each dialog opener instantiates a
 * prefab under MainCanvas and turns ObjectCamera off. Only the UpdateGui refresh turns it back on.
 * While GameData.isOnline is false, the online actions store "NOINTERNET" in
 * GameData.OutsideCommand and load PreloaderScene instead.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using UnityEngine.SceneManagement;
using System;

public class MenuManager : MonoBehaviour {
	/// <summary>
	/// Set in Awake, so scripts in the scene can reach it from their own Start.
	/// </summary>
	public static MenuManager instance;
	GameData GameData;
	AudioManager Audio;

	public RectTransform MainCanvas;

	public Camera ObjectCamera;

	[Header("UI Text")]
	public Text PointsText;
	public Text CashText;

	[Header("UI Panels")]
	public RectTransform TopPanel;
	public RectTransform BottomPanel;
	public RectTransform MainMenu;
	public RectTransform ChangeBallPanel;

	[Header("Menu Buttons")]
	public RectTransform CareerButton;
	public RectTransform OneToOneButton;
	public RectTransform LeaderBoardButton;
	public RectTransform ShopButton;
	public RectTransform FreeCashButton;	
	public RectTransform ProfileButton;
	public Button FBConnect;

	[Header("Dialogs")]
	public GameObject DialogBG;
	public GameObject CollectDialog;
	public GameObject ShopDialog;
	public GameObject SettingsDialog;
	public GameObject FreeCashDialog;
	public GameObject ProfileDialog;
	public GameObject LeaderboardDialog;
	public GameObject FBInfoDialog;

	[Header("Other Elemens")]
	public GameObject GuiBall;
	Rigidbody BallBody;

	void Awake () {
		instance = this;
	}

	void Start () {
		// Both singletons are cached before anything else here, since every later step reads them.
		GameData = GameData.instance;
		Audio = AudioManager.instance;
		Audio.PlayMusic(AudioManager.AmbientMusic.MenuMusic);

		//set gui ball skin
		GuiBall.GetComponent<Renderer>().materials[0].SetTexture("_MainTex", GameData.Balls[GameData.UserData.UserBall].Texture);

		//animating vertical panels
		TopPanel.DOAnchorPosY(0, 0.3f);
		BottomPanel.DOAnchorPosY(0, 0.3f);

		//main menu
		MainMenu.DOAnchorPosX(0, 0.3f).OnComplete(() => {
			UpdateGui();
			if (GameData.FBFirstLogin) {
				// The bonus amount is fixed at 10000. The dialog shows it as "10,000".
				Collect(10000);
			}
		});

		//rays fx for the free cash
		if (GameData.isOnline) {
			// Adds -360° about Z every 5 s at linear speed. A loop count of -1 repeats it without
			// end.
			FreeCashButton.Find("Rays").transform.DOLocalRotate(new Vector3(0f, 0f, -360f), 5f, RotateMode.LocalAxisAdd).SetEase(Ease.Linear).SetLoops(-1);
			FreeCashButton.Find("MoneyIcon").DOScale(Vector3.one, 0.25f).SetDelay(3).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
		}

		//gui ball spin
		BallBody = GuiBall.GetComponent<Rigidbody>();
		// One torque impulse about the ball's local Y axis sets the preview ball spinning.
		BallBody.AddRelativeTorque (0f, 50f, 0f);

		//facebook button listener
		if (GameData.isFBConnected) {
			FBConnect.gameObject.SetActive(false);
		} else {
			FBConnect.gameObject.SetActive(true);
			// This listener is added once per scene load. The dialog's own button listeners are
			// replaced each time its opening animation completes.
			FBConnect.onClick.AddListener(() => {
				DialogBG.SetActive(true);
				FBInfoDialog.SetActive(true);
				ObjectCamera.gameObject.SetActive(false);
				FBInfoDialog.transform.DOScale(Vector3.one, 0.5f).OnComplete(() => {
					// Clearing first keeps a reopened dialog from stacking a second copy of each
					// handler.
					FBInfoDialog.transform.Find("LaterButton").GetComponent<Button>().onClick.RemoveAllListeners();
					FBInfoDialog.transform.Find("FBConnect").GetComponent<Button>().onClick.RemoveAllListeners();
					FBInfoDialog.transform.Find("LaterButton").GetComponent<Button>().onClick.AddListener(() => {
						// Shrinks the dialog to zero over 0.2 s before hiding it. It then restores
						// DialogBG and ObjectCamera to their state before the dialog opened.
						FBInfoDialog.transform.DOScale(Vector3.zero, 0.2f).OnComplete(() => {
							DialogBG.SetActive(false);
							FBInfoDialog.SetActive(false);
							ObjectCamera.gameObject.SetActive(true);
						});
					});
					FBInfoDialog.transform.Find("FBConnect").GetComponent<Button>().onClick.AddListener(() => {
						// Stores "FBCONNECT" in GameData.OutsideCommand before leaving for
						// PreloaderScene.
						GameData.OutsideCommand = "FBCONNECT";
						SceneManager.LoadScene("PreloaderScene");
					});
				}).SetEase(Ease.OutBack);
			});
		}
	}

	void FixedUpdate () {
		// Consumes the refresh flag that closing dialogs set. UpdateGui clears it, so the refresh
		// runs once per request.
		if (GameData.UpdateGui) {
			UpdateGui();
		}

		//if we don't have internet connection disable online buttons
		if (!GameData.isOnline) {
			CareerButton.GetComponent<Button> ().interactable = false;
			OneToOneButton.GetComponent<Button> ().interactable = false;
			ProfileButton.GetComponent<Button> ().interactable = false;
			FreeCashButton.GetComponent<Button> ().interactable = false;
			LeaderBoardButton.GetComponent<Button> ().interactable = false;
			ShopButton.GetComponent<Button> ().interactable = false;
		}
	}

	/// <summary>
	/// Refreshes the texts and the ball skin from GameData.UserData. It also reactivates
	/// ObjectCamera, which is how every dialog's hidden camera comes back.
	/// </summary>
	void UpdateGui () {
		// "#,##0" groups thousands, so 1234567 becomes "1,234,567", and 0 shows as "0".
		PointsText.text = GameData.UserData.Points.ToString("#,##0");
		CashText.text = GameData.UserData.Cash.ToString("#,##0");

		//gui ball skin
		GuiBall.GetComponent<Renderer>().materials[0].SetTexture("_MainTex", GameData.Balls[GameData.UserData.UserBall].Texture);

		//auto enable camera rendering when menu initialized (camera deactivated to prevent two gui texts issue)
		ObjectCamera.gameObject.SetActive(true);

		//dont enable trigger again
		GameData.UpdateGui = false;

		//show or hide balls switching panel
		if (GameData.UserData.OpenBalls.Split(',').Length > 1) {
			ChangeBallPanel.gameObject.SetActive(true);
		}
	}

	//this is FB Login bonus function
	public void Collect (int amount) {
		// Shows the bonus dialog. Cash is added only when the collect button is pressed, not when
		// the dialog opens.
		Transform cButton = CollectDialog.transform.Find("CollectButton");

		ObjectCamera.gameObject.SetActive(false);
		DialogBG.SetActive(true);

		CollectDialog.SetActive(true);
		cButton.gameObject.SetActive(true);
		cButton.FindChild("Text").GetComponent<Text>().text = amount.ToString("#,##");

		// The dialog pops in after a 0.5 s delay. The collect listener is attached only once this
		// animation completes.
		CollectDialog.transform.DOScale (Vector3.one, 0.2f).SetDelay(0.5f).SetEase(Ease.OutBack).OnComplete(() => {
			cButton.Find("Rays").transform.DOLocalRotate (new Vector3 (0f, 0f, -360f), 5f, RotateMode.LocalAxisAdd).SetEase (Ease.Linear).SetLoops (-1);
			cButton.GetComponent<Button>().onClick.AddListener(() => {
				GameData.UserData.Cash += amount;
				CollectDialog.transform.Find("CashEffect").GetComponent<ParticleSystem>().Play();
				Audio.PlaySoundEffect(AudioManager.SoundEffects.Money);
				// Clearing FBFirstLogin stops Start from offering the bonus on the next menu load.
				GameData.FBFirstLogin = false;
				cButton.gameObject.SetActive(false);
				// The 1.1 s delay lets the cash particles play before the dialog shrinks. The
				// refresh flag and the save follow the credit inside OnComplete.
				CollectDialog.transform.DOScale(Vector3.zero, 0.2f).SetDelay(1.1f).OnComplete(() => {
					GameData.UpdateGui = true;
					GameData.SaveUserData();
					DialogBG.SetActive(false);
					CollectDialog.SetActive(false);
				});
			});
		});
	}

	/// <summary>
	/// Steps through the unlocked balls in OpenBalls order and wraps at both ends. With "0,2,5" and
	/// ball 5, next gives index 0 and ball 0; previous from ball 0 gives ball 5.
	/// </summary>
	public void ChangeBall (bool next) {
		string[] list = GameData.UserData.OpenBalls.Split(',');
		// IndexOf returns -1 when the current ball is not in the list. Next then moves to index 0
		// and previous moves to the last entry.
		int currIndex = Array.IndexOf(list, GameData.UserData.UserBall.ToString());

		if (next) {
			if (currIndex < list.Length - 1) {
				currIndex++;
			} else {
				currIndex = 0;
			}
		} else {
			if (currIndex > 0) {
				currIndex--;
			} else {
				currIndex = list.Length - 1;
			}
		}

		GameData.UserData.UserBall = int.Parse(list[currIndex]);

		GuiBall.GetComponent<Renderer>().materials[0].SetTexture("_MainTex", GameData.Balls[GameData.UserData.UserBall].Texture);
		Audio.PlaySoundEffect(AudioManager.SoundEffects.Click);
	}

	//show setting dialog
	public void ShowSettings () {
		Instantiate(SettingsDialog, MainCanvas, false);
		ObjectCamera.gameObject.SetActive(false);
        Audio.PlaySoundEffect(AudioManager.SoundEffects.Click);
    }

	//show profile dialo (user stats, leaderboard position)
	public void ShowProfile () {
        // If offline, the profile opens nothing. The menu scene is left for PreloaderScene with
        // "NOINTERNET" stored.
        if (GameData.isOnline) {
        	Audio.PlaySoundEffect(AudioManager.SoundEffects.Click);
	    	Instantiate(ProfileDialog, MainCanvas, false);
	    	ObjectCamera.gameObject.SetActive(false);
        } else {
            GameData.OutsideCommand = "NOINTERNET";
            SceneManager.LoadScene("PreloaderScene");
        }
    }

    //show free cash panel, first sign fb login
	public void ShowFreeCashPanel () {
        if (GameData.isOnline) {
        	Audio.PlaySoundEffect(AudioManager.SoundEffects.Click);
	    	Instantiate(FreeCashDialog, MainCanvas, false);
	    	ObjectCamera.gameObject.SetActive(false);
        } else {
            GameData.OutsideCommand = "NOINTERNET";
		    SceneManager.LoadScene("PreloaderScene");
        }
    }

	public void ShowLeaderboard (bool show) {
        if (GameData.isOnline) {
        	Audio.PlaySoundEffect(AudioManager.SoundEffects.Click);
	    	Instantiate(LeaderboardDialog, MainCanvas, false);
	    	ObjectCamera.gameObject.SetActive(false);
        } else {
            GameData.OutsideCommand = "NOINTERNET";
		    SceneManager.LoadScene("PreloaderScene");
        }
    }

	public void ShowShop () {
        if (GameData.isOnline) {
        	Audio.PlaySoundEffect(AudioManager.SoundEffects.Click);
        	Instantiate(ShopDialog, MainCanvas, false);
        	ObjectCamera.gameObject.SetActive(false);
        } else {
            GameData.OutsideCommand = "NOINTERNET";
		    SceneManager.LoadScene("PreloaderScene");
        }
    }

	//start 1vs1 mode (player vs random user)
	public void StartOneToOne () {
        if (GameData.isOnline) {
			Audio.PlaySoundEffect(AudioManager.SoundEffects.Click);
            GameData.GameMode = GameData.GameModes.Race;
            // Scene index 1 is the one OpponentManager reads for its image and prize texts.
            GameData.SelectedScene = 1;
            SceneManager.LoadScene("OpponentsScene");
        } else {
            GameData.OutsideCommand = "NOINTERNET";
            SceneManager.LoadScene("PreloaderScene");
        }
    }

    //start college mode (career mode)
	public void StartCareer () {
		Audio.PlaySoundEffect(AudioManager.SoundEffects.Click);
        // No scene index is set here. A room pick in RoomSelectorScene sets SelectedScene later.
        GameData.GameMode = GameData.GameModes.Career;
        SceneManager.LoadScene("RoomSelectorScene");
    }

	//start offline practice on the first scene
	public void StartPractice () {
		Audio.PlaySoundEffect(AudioManager.SoundEffects.Click);
		GameData.GameMode = GameData.GameModes.Offline;
		GameData.SelectedScene = 0;
		// Practice loads the first scene in ScenesList directly and skips the opponent search
		// screen.
		SceneManager.LoadScene(GameData.ScenesList[0].SceneName);
	}
}
