/*
 * Runs the free-cash panel: it slides in from the right, fills each reward row with its configured
 * amount, and wires every Collect button to a handler that adds cash to GameData.UserData, plays
 * the money effect and saves. Daily and hourly bonuses are gated by timestamps stored as
 * "dd-MM-yyyy HH:mm" strings, which CheckTimers compares with the current time once, in Start.
 * Video and Facebook rewards arrive later: video cash through GameData.videoRewarded polled in
 * Update, share and invite cash inside SDK callbacks. Escape and the Back button both slide the
 * panel out, raise GameData.UpdateGui and destroy it.
 */
using System.Globalization;
using DG.Tweening;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class FreeCashController : MonoBehaviour
{

    /// <summary>
    /// Cached GameData singleton, set in Start, which Unity runs before the first Update that reads
    /// it.
    /// </summary>
    GameData GameData;

    [Header("Reward Items")]
    public RectTransform HourlyBonus;
    public RectTransform DailyBonus;
    public RectTransform WatchVideo;
    public RectTransform ConnectFB;
    public RectTransform ShareFB;
    public RectTransform InviteFB;

    public GameObject MoneyEffect;

    [Header("Reward Values")]
    public int HourlyReward;
    public int DailyReward;
    public int VideoReward;
    public int ConnectReward;
    public int ShareReward;
    public int InviteRewardPerFriend;


    /// <summary>
    /// Hours since the last daily collect and minutes since the last hourly collect, both
    /// whole-minute values, computed only by CheckTimers.
    /// </summary>
    double DailytimeDiference;
    double HourlytimeDiference;

    void Update()
    {
        // Escape does the same as the Back button wired in Start.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            AudioManager.instance.PlaySoundEffect(AudioManager.SoundEffects.Dialog);
            GetComponent<RectTransform>().DOAnchorPosX(Screen.width, 0.3f).OnComplete(() =>
            {
                // UpdateGui is raised before the panel is destroyed so whatever reads it can
                // refresh the cash it shows.
                GameData.UpdateGui = true;
                Destroy(gameObject);
            });
        }
        // Polled every frame because the ad reward is set outside this panel; any positive amount
        // is credited here.
        if (GameData.videoRewarded > 0)
        {
            MoneyEffect.GetComponent<ParticleSystem>().Play();
            GameData.UserData.Cash += GameData.videoRewarded;
            GameData.SaveUserData();
            // Cleared after saving so the same reward is counted only once, then another ad is
            // requested.
            GameData.videoRewarded = 0;
            GameData.LoadRewardedAd();
        }
    }
    // Use this for initialization
    void Start()
    {
        GameData = GameData.instance;
        // Starts one screen width to the right; the tween at the end of Start slides it to 0.
        GetComponent<RectTransform>().localPosition = new Vector3(Screen.width, 0);

        // "#,##" groups thousands with the current culture's separator, e.g. 1500 gives "1,500"; a
        // value of 0 gives an empty string.
        HourlyBonus.Find("ItemIcon").Find("Reward").GetComponent<Text>().text = HourlyReward.ToString("#,##");
        DailyBonus.Find("ItemIcon").Find("Reward").GetComponent<Text>().text = DailyReward.ToString("#,##");
        WatchVideo.Find("ItemIcon").Find("Reward").GetComponent<Text>().text = VideoReward.ToString("#,##");
        ConnectFB.Find("ItemIcon").Find("Reward").GetComponent<Text>().text = ConnectReward.ToString("#,##");
        ShareFB.Find("ItemIcon").Find("Reward").GetComponent<Text>().text = ShareReward.ToString("#,##");
        // The trailing x is a literal, so 500 shows as "500x" to mark a per-friend amount.
        InviteFB.Find("ItemIcon").Find("Reward").GetComponent<Text>().text = InviteRewardPerFriend.ToString("#,##x");

        ConnectFB.Find("Collect").GetComponent<Button>().onClick.AddListener(() => { CollectConnectBonus(); });
        DailyBonus.Find("Collect").GetComponent<Button>().onClick.AddListener(() => { CollectDailyBonus(); });
        HourlyBonus.Find("Collect").GetComponent<Button>().onClick.AddListener(() => { CollectHourlyBonus(); });
        WatchVideo.Find("Collect").GetComponent<Button>().onClick.AddListener(() => { CollectVideoBonus(); });
        ShareFB.Find("Collect").GetComponent<Button>().onClick.AddListener(() => { CollectShareBonus(); });
        InviteFB.Find("Collect").GetComponent<Button>().onClick.AddListener(() => { InviteAFriendBonus(); });


        // The connect row shows only while not connected, and the video row only when an ad is
        // already loaded.
        ConnectFB.gameObject.SetActive(!GameData.isFBConnected);
        WatchVideo.gameObject.SetActive(GameData.rewardBasedVideo.IsLoaded());



        // Needs GameData assigned above, since it reads both stored timestamps.
        CheckTimers();

        transform.Find("Back").GetComponent<Button>().onClick.AddListener(() =>
        {
            AudioManager.instance.PlaySoundEffect(AudioManager.SoundEffects.Dialog);
            GetComponent<RectTransform>().DOAnchorPosX(Screen.width, 0.3f).OnComplete(() =>
            {
                GameData.UpdateGui = true;
                Destroy(gameObject);
            });
        });
        GetComponent<RectTransform>().DOAnchorPosX(0, 0.15f);

    }


    public void InviteAFriendBonus()
    {
        FB.AppRequest(
            "I found this game very exciting. Let's Play Together!",
            null,
            null,
            null,
            50,
            string.Empty,
            string.Empty,
            result =>
            {
                // A result without a "to" key has no recipients, so it is treated like a cancel or
                // error and pays nothing.
                if (result.Cancelled || !string.IsNullOrEmpty(result.Error) || !result.ResultDictionary.ContainsKey("to"))
                {
                    Debug.Log("Invite Error: " + result.Error);
                }
                else
                {
                    var recipients = result.To.GetEnumerator();
                    int amount = 0;
                    
                    // Counts the recipients by walking the enumerator.
                    while (recipients.MoveNext())
                    {
                        amount++;
                    }

                    Debug.Log(amount);

                    // Pays per recipient, e.g. 3 friends with InviteRewardPerFriend 100 adds 300.
                    GameData.UserData.Cash += amount * InviteRewardPerFriend;
                    MoneyEffect.GetComponent<ParticleSystem>().Play();
                    AudioManager.instance.PlaySoundEffect(AudioManager.SoundEffects.Money);

                    GameData.SaveUserData();
                }
            });
    }

    public void CollectHourlyBonus()
    {
        // Stored in the same format CheckTimers parses with ParseExact; any other format would
        // make that parse throw FormatException.
        GameData.UserData.HourlyRewarded = System.DateTime.Now.ToString("dd-MM-yyyy HH:mm");
        GameData.UserData.Cash += HourlyReward;
        // Only the button is disabled here; the countdown label is written by CheckTimers, so it
        // appears when the panel is next opened.
        HourlyBonus.Find("Collect").GetComponent<Button>().interactable = false;

        MoneyEffect.GetComponent<ParticleSystem>().Play();
        AudioManager.instance.PlaySoundEffect(AudioManager.SoundEffects.Money);
        GameData.SaveUserData();
    }
    public void CollectDailyBonus()
    {
        GameData.UserData.DailyRewarded = System.DateTime.Now.ToString("dd-MM-yyyy HH:mm");
        GameData.UserData.Cash += DailyReward;
        DailyBonus.Find("Collect").GetComponent<Button>().interactable = false;

        MoneyEffect.GetComponent<ParticleSystem>().Play();
        AudioManager.instance.PlaySoundEffect(AudioManager.SoundEffects.Money);
        GameData.SaveUserData();
    }
    public void CollectVideoBonus()
    {
        // The item is hidden before the ad plays; cash arrives later through videoRewarded in
        // Update.
        WatchVideo.gameObject.SetActive(false);
        if (GameData.rewardBasedVideo.IsLoaded())
        {
            GameData.rewardBasedVideo.Show();
        }

    }


    public void CollectConnectBonus()
    {
        // No cash is paid here; the command string is left in GameData for the preloader scene
        // that is loaded next.
        GameData.OutsideCommand = "FBCONNECT";
        SceneManager.LoadScene("PreloaderScene");
    }


    public void CollectShareBonus()
    {
        // The Uri constructor throws UriFormatException if shareLink is not a valid absolute link.
        System.Uri link = new System.Uri(GameData.shareLink);
        FB.FeedShare(string.Empty, link,
           string.Empty, string.Empty, string.Empty, null, string.Empty,
           result =>
           {
               if (result.Cancelled || !string.IsNullOrEmpty(result.Error))
               {
                   Debug.Log("Share Error: " + result.Error);
               }
               else
               {
                   // Paid only for a share that was neither cancelled nor returned an error.
                   ShareFB.Find("Collect").GetComponent<Button>().interactable = false;
                   GameData.UserData.Cash += ShareReward;
                   MoneyEffect.GetComponent<ParticleSystem>().Play();
                   AudioManager.instance.PlaySoundEffect(AudioManager.SoundEffects.Money);
                   GameData.SaveUserData();
               }
           });
    }

    void CheckTimers()
    {
        // Formatting now and parsing it back drops seconds, so both differences are whole minutes;
        // a stored string in another format makes ParseExact throw.
        DailytimeDiference = System.DateTime.ParseExact(System.DateTime.Now.ToString("dd-MM-yyyy HH:mm"), "dd-MM-yyyy HH:mm", CultureInfo.InvariantCulture).Subtract(System.DateTime.ParseExact(GameData.UserData.DailyRewarded, "dd-MM-yyyy HH:mm", CultureInfo.InvariantCulture)).TotalHours;
        HourlytimeDiference = 
            System.DateTime.ParseExact(System.DateTime.Now.ToString("dd-MM-yyyy HH:mm"), "dd-MM-yyyy HH:mm", CultureInfo.InvariantCulture).Subtract(System.DateTime.ParseExact(GameData.UserData.HourlyRewarded, "dd-MM-yyyy HH:mm", CultureInfo.InvariantCulture)).TotalMinutes;

        // Example: collected 20 h 30 min ago gives 20.5, so 3.5 h remain and the label reads "3h
        // 30 min."; with 23.75 it reads "15 min.".
        if (DailytimeDiference < 24)
        {
            var time = System.TimeSpan.FromHours((24 - DailytimeDiference));
            DailyBonus.Find("Collect").GetComponent<Button>().interactable = false;
            DailyBonus.Find("Collect").Find("Text").GetComponent<Text>().color = Color.gray;
            DailyBonus.Find("Collect").Find("Text").GetComponent<Text>().text = string.Format(time.TotalHours >= 1 ? "{0}h {1} min." : "{1} min.", (int)time.TotalHours, time.Minutes);
        }
        else
        {
            DailyBonus.Find("Collect").GetComponent<Button>().interactable = true;
        }

        // Example: collected 45 minutes ago gives 45, so 15 minutes remain and the label reads "15
        // min.".
        if (HourlytimeDiference < 60)
        {
            var time = System.TimeSpan.FromMinutes((60 - HourlytimeDiference));
            HourlyBonus.Find("Collect").GetComponent<Button>().interactable = false;
            HourlyBonus.Find("Collect").Find("Text").GetComponent<Text>().color = Color.gray;
            HourlyBonus.Find("Collect").Find("Text").GetComponent<Text>().text = string.Format("{0} min.", (int)time.TotalMinutes);
        }
        else
        {
            HourlyBonus.Find("Collect").GetComponent<Button>().interactable = true;
        }

    }
}
