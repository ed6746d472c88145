using DG.Tweening;
using UnityEngine;

/// <summary>
/// Room selection screen. Room cards reach it through the static instance to point the player at free cash.
/// </summary>
public class RoomsManager : MonoBehaviour {
	public static RoomsManager instance;

	public RectTransform FreeCashButton;

	void Awake () {
		instance = this;
	}

	public void ShakeFreeCashButton () {
		FreeCashButton.DOShakeScale(0.5f, 0.3f, 10, 90, true);
	}
}
