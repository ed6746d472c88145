/*
 * Fills one leaderboard row from values set by LeaderboardController right after Instantiate, then
 * loads the player's square picture from the Facebook Graph API when an id is present.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LeaderboartItemLoader : MonoBehaviour
{
    [Header("Item Elements")]
    public Image UserImage;
    public Text UserName;
    public Text UserScore;
    public Text UserRank;
    [Header("Item Varialbes")]
    public string uName;
    public int uScore;
    public int uRank;
    public string uFBID;
    // Use this for initialization
    void Start()
    {
        UserRank.text = uRank.ToString();
        // An empty or missing name shows as "Guest User".
        UserName.text = string.IsNullOrEmpty(uName) ? "Guest User" : uName;
        UserScore.text = uScore.ToString();
        if (!string.IsNullOrEmpty(uFBID))
        {
            StartCoroutine(LoadUserImage(uFBID, result => { UserImage.sprite = result; }));
        }

    }

    IEnumerator LoadUserImage(string fbid, System.Action<Sprite> result)
    {
        WWW www = new WWW("https://graph.facebook.com/" + fbid + "/picture?type=square&width=100&height=100");
        yield return www;

        if (www.error == null)
        {
            // The 2x2 size is a placeholder; LoadImageIntoTexture resizes the texture to the
            // downloaded image.
            var tx = new Texture2D(2, 2, TextureFormat.DXT1, false);
            www.LoadImageIntoTexture(tx);
            // The sprite covers the whole texture with its pivot at the centre.
            result(Sprite.Create(tx, new Rect(0, 0, tx.width, tx.height), new Vector2(0.5f, 0.5f)));
        }
    }
}
