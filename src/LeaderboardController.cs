/*
 * Shows the leaderboard panel: after sliding in from the right, it posts a "Leaderboard" command
 * to the game server and builds one item per returned player, ranked by position in the reply.
 * Escape and Back slide it out, raise GameData.UpdateGui and destroy it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class LeaderboardController : MonoBehaviour
{

    public RectTransform ContentHolder;
    public GameObject UserItemPrefab;

    GameData GameData;


    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            AudioManager.instance.PlaySoundEffect(AudioManager.SoundEffects.Dialog);
            GetComponent<RectTransform>().DOAnchorPosX(Screen.width, 0.3f).OnComplete(() =>
            {
                GameData.UpdateGui = true;
                Destroy(gameObject);
            });
        }
    }
    // Use this for initialization
    void Start()
    {
        GameData = GameData.instance;

        GetComponent<RectTransform>().localPosition = new Vector3(Screen.width, 0);
        // The request is sent only after the slide-in completes.
        GetComponent<RectTransform>().DOAnchorPosX(0, 0.2f).OnComplete(() =>
        {
            RequestLeaderboardData();
        });
        transform.Find("Back").GetComponent<Button>().onClick.AddListener(() =>
        {
            AudioManager.instance.PlaySoundEffect(AudioManager.SoundEffects.Dialog);
            GetComponent<RectTransform>().DOAnchorPosX(Screen.width, 0.3f).OnComplete(() =>
            {
                GameData.UpdateGui = true;
                Destroy(gameObject);
            });
        });

    }

    void RequestLeaderboardData()
    {
        var json = new GameData.ServerCommand();
        json.Command = "Leaderboard";

        // The command is serialised to JSON and sent as the UTF-8 body of a POST with
        // GameData.Header.
        var data = System.Text.Encoding.UTF8.GetBytes(JsonUtility.ToJson(json));
        var www = new WWW(GameData.serverURL, data, GameData.Header);
        StartCoroutine(WaitForRequest(www, result =>
        {
            // JsonUtility cannot parse a top-level array, so the reply is wrapped as the "list"
            // field of PlayersList.
            PlayersList receivedPlayersList = JsonUtility.FromJson<PlayersList>("{\"list\":" + result + "}");

            var rankCounter = 0;
            foreach (var item in receivedPlayersList.list)
            {
                // Rank follows the order of the reply: the first entry gets rank 1.
                rankCounter++;
                var newItem = Instantiate(UserItemPrefab, ContentHolder, false);
                newItem.GetComponent<LeaderboartItemLoader>().uFBID = item.UserFBID;
                newItem.GetComponent<LeaderboartItemLoader>().uName = item.UserName;
                // Points arrives as a string; int.Parse throws FormatException if it is not a
                // whole number.
                newItem.GetComponent<LeaderboartItemLoader>().uScore = int.Parse(item.Points);
                newItem.GetComponent<LeaderboartItemLoader>().uRank = rankCounter;
            }
        }));
    }

    /// <summary>
    /// Calls back only when the request ends without error; on failure the list simply stays empty.
    /// </summary>
    IEnumerator WaitForRequest(WWW www, System.Action<string> callback)
    {

        yield return www;

        if (www.error == null)
        {
            callback(www.text);
        }
    }

    [Serializable]
    public class PlayerInfo
    {
        public string UserName;
        public string Points;
        public string UserFBID;
    }

    [Serializable]
    public class PlayersList
    {
        public List<PlayerInfo> list;
    }
}
