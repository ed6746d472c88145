/*
 * Fills one room entry in the career room list from GameData.ScenesList[ID]: prize texts, entry
 * fee and picture, with spinning rays behind the prize. A click starts the opponent search for
 * that room if the player's cash covers the fee. Otherwise the fee panel flashes red and the
 * free-cash button in RoomsManager is shaken.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class RoomItemController : MonoBehaviour {
	GameData GameData;

	/// <summary>
	/// Index into GameData.ScenesList. The selection stores that entry's SceneId, not this index.
	/// </summary>
	public int ID;

	void Start () {
		GameData = GameData.instance;

		//animate
		transform.Find("CashPrize").Find("Rays").transform.DOLocalRotate(new Vector3(0f, 0f, -360f), 5f, RotateMode.LocalAxisAdd).SetEase(Ease.Linear).SetLoops(-1);

		//fill data
		transform.Find("CashPrize").GetComponent<Text>().text = GameData.ScenesList[ID].SceneCashPrize.ToString("#,##");
		transform.Find("PointsPrize").GetComponent<Text>().text = GameData.ScenesList[ID].ScenePointsPrize.ToString("#,##");
		transform.Find("Fees").transform.Find("FeeText").GetComponent<Text>().text = GameData.ScenesList[ID].SceneEntryFee.ToString("#,##");
		transform.Find("Image").GetComponent<Image>().sprite = GameData.ScenesList[ID].SceneImage;

		//button action
		GetComponent<Button>().onClick.AddListener(()=>{RoomClick();});
	}

	void RoomClick () {
		AudioManager.instance.PlaySoundEffect(AudioManager.SoundEffects.Click);
		//player can afford this room
		if (GameData.ScenesList[ID].SceneEntryFee <= GameData.UserData.Cash) {
			GameData.SelectedScene = GameData.ScenesList[ID].SceneId;
			SceneManager.LoadScene("OpponentsScene");
		} else {
			//player can't afford this room shake the panel
			transform.Find("Fees").GetComponent<Image>().color = Color.red;
			// 6 yoyo steps of 0.075 s take 0.45 s and end at normal scale. The fee panel's dark
			// colour is then restored.
			transform.Find("Fees").Find("FeeText").transform.DOScale(1.1f, 0.075f).SetLoops(6, LoopType.Yoyo).OnComplete(()=>{
				transform.Find("Fees").GetComponent<Image>().color = new Color(0f, 0f, 0f, 0.4f);

				//animate free cash button
				RoomsManager.instance.ShakeFreeCashButton();
			});
		}
	}
}
