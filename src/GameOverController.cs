/*
 * Shows the match result: it fills in both players' photos, names and scores, applies the prize or
 * entry fee to the user's saved data according to the game mode, and animates the panels in. A
 * shake on the winner label then starts the money effect and AnimatePrizeText, which counts the
 * prize down, may show an interstitial ad and swaps the award text for the buttons. GoToMenu and
 * PlayAgain reset the score and rival fields in GameData before loading the next scene.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameOverController : MonoBehaviour
{

    public RectTransform Canvas;
    public Image SceneImage;

    public Image UserPhoto;
    public Image RivalPhoto;

    public Text Awards;
    public Text PlayerName;
    public Text RivalName;

    public Text PlayerScore;
    public Text RivalScore;

    public Text WinnerText;

    /// <summary>
    /// Cached GameData singleton, assigned at the top of Start before anything reads it.
    /// </summary>
    GameData GameData;

    void Start()
    {
        GameData = GameData.instance;

        Resources.UnloadUnusedAssets();

        // Fades the black overlay from its current colour to fully transparent over one second.
        Canvas.transform.FindChild("BlackEffect").GetComponent<Image>().DOColor(new Color(0, 0, 0, 0), 1).SetEase(Ease.OutQuad);

        AudioManager.instance.PlayMusic(AudioManager.AmbientMusic.MenuMusic);
        SceneImage.sprite = GameData.ScenesList[GameData.SelectedScene].SceneImage;

        RivalPhoto.sprite = GameData.RivalPhoto;
        UserPhoto.sprite = GameData.UserPhoto;

        PlayerName.GetComponent<Text>().text = GameData.UserData.UserName;
        RivalName.GetComponent<Text>().text = GameData.RivalName;

        PlayerScore.text = GameData.PlayerScore.ToString();
        RivalScore.text = GameData.RivalScore.ToString();

        // Career pays cash and points on a win and takes the entry fee on a loss; a tie counts as
        // a loss because the test is strictly greater.
        if (GameData.GameMode == GameData.GameModes.Career)
        {
            if (GameData.PlayerScore > GameData.RivalScore)
            {
                GameData.UserData.Cash += GameData.ScenesList[GameData.SelectedScene].SceneCashPrize;
                GameData.UserData.Points += GameData.ScenesList[GameData.SelectedScene].ScenePointsPrize;
                GameData.UserData.Winings += 1;
                GameData.UserData.Played += 1;
                if (GameData.PlayerScore > GameData.UserData.RaceRecord)
                {
                    GameData.UserData.RaceRecord = GameData.PlayerScore;
                }
                GameData.SaveUserData();
            }
            else
            {
                // Example: with an entry fee of 200 and 150 cash the balance becomes -50; no lower
                // bound is applied here.
                GameData.UserData.Cash -= GameData.ScenesList[GameData.SelectedScene].SceneEntryFee;
                GameData.UserData.Played += 1;
                if (GameData.PlayerScore > GameData.UserData.RaceRecord)
                {
                    GameData.UserData.RaceRecord = GameData.PlayerScore;
                }
                GameData.SaveUserData();
            }

        }
        else if (GameData.GameMode == GameData.GameModes.Race)
        {
            if (GameData.PlayerScore > GameData.RivalScore)
            {
                GameData.UserData.Cash += GameData.ScenesList[GameData.SelectedScene].SceneCashPrize;
                GameData.UserData.Winings += 1;
                GameData.UserData.Played += 1;
                if (GameData.PlayerScore > GameData.UserData.RaceRecord)
                {
                    GameData.UserData.RaceRecord = GameData.PlayerScore;
                }
                GameData.SaveUserData();
            }
        }



        if (GameData.GameMode == GameData.GameModes.Career)
        {
            // Cash on the first line, points on the second; race and other modes always show 0
            // points.
            Awards.GetComponent<Text>().text = GameData.ScenesList[GameData.SelectedScene].SceneCashPrize.ToString() + "\n\r" + GameData.ScenesList[GameData.SelectedScene].ScenePointsPrize.ToString();
        }
        else
        {
            Awards.GetComponent<Text>().text = GameData.ScenesList[GameData.SelectedScene].SceneCashPrize.ToString() + "\n\r 0";
        }

        // Places the photos half a screen to the left and right and the awards half a screen
        // below, so the tweens below slide them in.
        UserPhoto.transform.parent.GetComponent<RectTransform>().localPosition = new Vector3(-Screen.width / 2, 0);
        RivalPhoto.transform.parent.GetComponent<RectTransform>().localPosition = new Vector3(Screen.width / 2, 0);
        Awards.transform.parent.GetComponent<RectTransform>().localPosition = new Vector3(0, -Screen.height / 2);

        UserPhoto.transform.parent.GetComponent<RectTransform>().DOAnchorPosX(-40, 0.3f);
        RivalPhoto.transform.parent.GetComponent<RectTransform>().DOAnchorPosX(40, 0.3f);
        Awards.transform.parent.GetComponent<RectTransform>().DOAnchorPosY(0, 0.3f);

        // The winner label sits on the player's side at -112 or the rival's side at 112, and the
        // matching particle effect plays after the shake.
        if (GameData.PlayerScore > GameData.RivalScore)
        {
            WinnerText.GetComponent<RectTransform>().localPosition = new Vector3(-112, -80);
            // Shake lasts one second after a half-second delay; the prize countdown starts only
            // when it completes.
            WinnerText.GetComponent<RectTransform>().DOShakeScale(1, 1, 10, 90, true).SetDelay(0.5f).OnComplete(() =>
            {
                Awards.transform.Find("MoneyParticlePlayer").GetComponent<ParticleSystem>().Play();
                AudioManager.instance.PlaySoundEffect(AudioManager.SoundEffects.Money);
                StartCoroutine(AnimatePrizeText());
            });

        }
        else
        {
            WinnerText.GetComponent<RectTransform>().localPosition = new Vector3(112, -80);
            WinnerText.GetComponent<RectTransform>().DOShakeScale(1, 1, 10, 90, true).SetDelay(0.5f).OnComplete(() =>
            {
                Awards.transform.Find("MoneyParticleRival").GetComponent<ParticleSystem>().Play();
                AudioManager.instance.PlaySoundEffect(AudioManager.SoundEffects.Money);
                StartCoroutine(AnimatePrizeText());
            });
        }
    }

    /// <summary>
    /// Counts the shown prize down over about 2.5 s. Each frame removes value/(time*8), so the drop
    /// speeds up as time shrinks, and all that is left once time*8 is 1 or less. Example: 1000
    /// with 2.0 s left loses 62.5.
    /// </summary>
    IEnumerator AnimatePrizeText()
    {
        var time = 2.5f;
        float maxCash = GameData.ScenesList[GameData.SelectedScene].SceneCashPrize;
        float maxPoints = GameData.ScenesList[GameData.SelectedScene].ScenePointsPrize;


        while (time > 0)
        {
            time -= Time.deltaTime;
            maxCash -= (maxCash / Mathf.Max(time * 8, 1f));
            maxPoints -= (maxPoints / Mathf.Max(time * 8, 1f));
            // Career shows both counters; other modes keep the points line at 0.
            if (GameData.GameMode == GameData.GameModes.Career)
            {
                Awards.GetComponent<Text>().text = Mathf.RoundToInt(maxCash).ToString() + "\n\r" + Mathf.RoundToInt(maxPoints).ToString();
            }
            else
            {
                Awards.GetComponent<Text>().text = Mathf.RoundToInt(maxCash).ToString() + "\n\r0";
            }
            yield return null;
        }
        // After the countdown, an interstitial is shown only if one has finished loading; the
        // buttons appear either way.
        if (GameData.interstitial.IsLoaded())
        {
            GameData.interstitial.Show();
        }
        Awards.gameObject.SetActive(false);
        Awards.transform.parent.Find("Text").gameObject.SetActive(false);
        Awards.transform.parent.Find("Buttons").gameObject.SetActive(true);
    }

    public void GoToMenu()
    {
        // Scores and rival identity go back to defaults before leaving, so the next match does not
        // start with this one's values.
        GameData.PlayerScore = 0;
        GameData.RivalScore = 0;
        GameData.RivalName = "Guest (Rival)";
        GameData.RivalFBID = "0";

        SceneManager.LoadScene("MenuScene");
    }

    public void PlayAgain()
    {
        GameData.PlayerScore = 0;
        GameData.RivalScore = 0;
        GameData.RivalName = "Guest (Rival)";
        GameData.RivalFBID = "0";
        // Race returns to opponent selection, Career to room selection, and any other mode reloads
        // the first scene in ScenesList.
        if (GameData.GameMode == GameData.GameModes.Race)
        {
            SceneManager.LoadScene("OpponentsScene");
        }
        else if (GameData.GameMode == GameData.GameModes.Career)
        {
            SceneManager.LoadScene("RoomSelectorScene");
        }
        else
        {
            SceneManager.LoadScene(GameData.ScenesList[0].SceneName);
        }
    }
}
