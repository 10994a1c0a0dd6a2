/*
 * Keeps a scene-persistent Facebook handler that logs the player in, posts the local highscore and
 * builds the leaderboard panel. Awake defers SDK initialisation. Once ready, UpdateLoginButton
 * either fetches the player's name and then calls SetScores, which posts the score and reloads, or
 * goes straight to GetScores. OnGetScores rebuilds _friends from the Graph scores, or from one
 * local entry when logged out or on error. It then pads with NPC rows, orders them highest first,
 * instantiates one row each and raises OnScoresReceived. FindNextFriend reads that ordering.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using GameAnalyticsSDK;
using UnityEngine;
using UnityEngine.UI;
using THUtils;
using Trollpants.CloudOnce;

public class FacebookHandler : Singleton<FacebookHandler>
{
    [SerializeField]
    private GameObject[] _facebookLoginButtons;
    [SerializeField]
    private GameObject _leaderboardPanel;
    [SerializeField]
    private GameObject _user;
    [SerializeField]
    private Sprite _userAvatar;
    [SerializeField]
    private GameObject _facebookBenefitsPanel;
    [SerializeField]
    private Button _facebookBenefitsLoginButton;
    [SerializeField]
    private Graphic _facebookBenefitsBg;
    [SerializeField]
    private Sprite[] _npcSprites;
    private List<object> _scoresList;
    private Dictionary<Friend, uint> _friends;
    private string _myName;
    private int _friendInviteValue = 200;
    private int _fbConnectValue = 500;

    public static event Action OnScoresReceived;

    public Dictionary<Friend, uint> Friends { get { return _friends; }}

    /// <summary>
    /// Any existing instance is destroyed rather than this one, so the newest object survives
    /// across scenes.
    /// </summary>
    protected override void Awake()
    {
        if (FacebookHandler.Instance != null)
        {
            Destroy(Instance.gameObject);
        }
        DontDestroyOnLoad(gameObject);
        _instance = this;
        _friends = new Dictionary<Friend, uint>();
        // The benefits panel's button goes straight to login without showing the panel again.
        _facebookBenefitsLoginButton.onClick.AddListener(LoginInternal);
        this.DelayExec(0, delegate()
        {
            if (!FB.IsInitialized)
            {
                // Initialize runs as FB.Init's callback, so UpdateLoginButton sees the real login
                // state.
                FB.Init(Initialize);
            }
            else
            {
                Initialize();
            }
        });
    }

    private void Initialize()
    {
        UpdateLoginButton();
        FB.ActivateApp();
    }

    private void UpdateLoginButton()
    {
        if (FB.IsLoggedIn)
        {
            foreach (GameObject item in _facebookLoginButtons)
            {
                item.SetActive(false);
            }

            // The name is fetched before the scores, so that OnGetScores can mark the player's own
            // entry by comparing names.
            this.DelayExec(0, () => FB.API("/me?fields=name", HttpMethod.GET, OnGetName));
        }
        else
        {
            GetScores();
        }

        _leaderboardPanel.SetActive(true);

    }

    private void OnGetName(IResult result)
    {
        var dict = result.ResultDictionary as Dictionary<string, object>;
        if (dict != null && dict.ContainsKey("name"))
        {
            _myName = dict["name"].ToString();
        }

        SetScores();
    }

    /// <summary>
    /// With showInfo, the benefits panel is shown first only while the one-time connect reward is
    /// unclaimed; its button then calls LoginInternal.
    /// </summary>
    public void Login(bool showInfo)
    {
        if (showInfo && ! CloudVariables.FacebookConnectDone)
        {
            _facebookBenefitsPanel.SetActive(true);
            _facebookBenefitsBg.raycastTarget = true;
            _facebookBenefitsPanel.GetComponent<Animator>().SetTrigger("show");
        }
        else
        {
            LoginInternal();
        }
    }

    private void LoginInternal()
    {
        _facebookBenefitsPanel.SetActive(false);
        _facebookBenefitsBg.raycastTarget = false;
        var perms = new List<string>() { "public_profile", "email", "user_friends" };
        // Read permissions come first; publish permissions are requested only after this succeeds,
        // in OnReadPermissions.
        FB.LogInWithReadPermissions(perms, OnReadPermissions);
    }
    
    private void OnReadPermissions(IResult result)
    {
        // A cancel returns silently and leaves the login buttons as they were.
        if (result.Cancelled)
        {
            return;
        }

        if (result.Error != null)
        {
            Debug.Log("Read Permissions failed");
            return;
        }
        FB.LogInWithPublishPermissions("publish_actions".THToSingleArray(), OnLogin);
    }

    private void OnLogin(IResult result)
    {
        if (result.Error != null)
        {
            Debug.Log("Facebook Login failed");
        }
        else
        {
            UpdateLoginButton();
            // The one-time connect reward is 1000 coins. The flag is saved to the cloud so later
            // logins don't grant it again.
            if (! CloudVariables.FacebookConnectDone)
            {
                GameAnalytics.NewDesignEvent("service:facebook:connected", 1f);
                PlayerInventory.MenuCountCoins = 1000;
                PlayerInventory.AddCoins(1000, false, string.Empty, false);
                CloudVariables.FacebookConnectDone = true;
                CloudManager.Instance.Save();
            }
        }
    }

    private void GetScores()
    {
        if (FB.IsLoggedIn)
        {
            FB.API("/app/scores?fields=score", HttpMethod.GET, OnGetScores);
        }
        else
        {
            OnGetScores(null);
        }
    }
    
    private void OnGetScores(IResult result)
    {
        bool resultFail = false;
        // GetScores passes null when logged out, which takes the same path as an API error.
        if (result == null)
        {
            resultFail = true;
        }
        else if (result.Error != null)
        {
            Debug.LogError("Error in OnGetScores: " + result.Error);
            resultFail = true;
        }

        int numFriends = 0;
        if(_leaderboardPanel != null)
        {
            // Old rows are destroyed before the rebuild, so repeated calls don't stack them.
            foreach (Transform child in _leaderboardPanel.transform)
            {
                Destroy(child.gameObject);
            }
        }

        _friends.Clear();
        if (FB.IsLoggedIn && ! resultFail)
        {
            _scoresList = result.ResultDictionary["data"] as List<object>;

            foreach (var scoreInfo in _scoresList)
            {
                var scoreInfoDictionary = (Dictionary<string, object>) scoreInfo;
                var user = (Dictionary<string, object>) scoreInfoDictionary["user"];
                // If _myName is still unset, no entry is marked as the player.
                bool isMe = (_myName == user["name"].ToString()) ? true : false;
                Friend friend = new Friend(user["name"].ToString(), Convert.ToUInt32(scoreInfoDictionary["score"]), isMe);
                string query = Util.GetPictureURL(user["id"].ToString(), 128, 128);
                // The picture request is asynchronous and captures this friend, so the avatar can
                // arrive after its row is built; Friend raises AvatarUpdated for that.
                FB.API(query, HttpMethod.GET, delegate (IGraphResult pictureResult) {
                    if (pictureResult.Error != null)
                    {
                        Debug.LogError(pictureResult.Error);
                    }
                    else
                    {
                        friend.ChangePic(pictureResult);
                    }
                });
                
                // Friend doesn't override equality, so each new object is a separate key, even for
                // equal names.
                _friends.Add(friend, Convert.ToUInt32(scoreInfoDictionary["score"]));
                numFriends++;
            }
        }

        if(! FB.IsLoggedIn || resultFail)
        {
            _friends.Add(new Friend(_userAvatar, "Your Score", CloudVariables.Highscore), CloudVariables.Highscore);
            numFriends++;
        }

        //Add NPCs up to Leaderboard size
        int npcsNeeded = 20 - numFriends;
        int npcIndex = 0;
        if(npcsNeeded > 0)
        {
            for (int i = 0; i < npcsNeeded; i++)
            {
                if(npcIndex >= 9)
                {
                    break;
                }
                Sprite avatar = null;
                string npcNameString = Google2u.GSLeaderboardNPCs.Instance.Rows[i]._Name;
                uint npcScore = Convert.ToUInt32(Google2u.GSLeaderboardNPCs.Instance.Rows[i]._Score);
                avatar = _npcSprites[npcIndex];
                var npcFriend = new Friend(avatar, npcNameString, npcScore);
                npcFriend.NPC = true;
                _friends.Add(npcFriend, npcScore);
                numFriends++;
                npcIndex++;
            }
        }

        // The entries are sorted ascending, then reversed, so enumeration runs from the highest
        // score down. Placements and FindNextFriend depend on that order.
        _friends = _friends.OrderBy(x => x.Value).ToDictionary(x => x.Key, x => x.Value);
        _friends = _friends.Reverse().ToDictionary(x => x.Key, x => x.Value);

        if (_leaderboardPanel != null)
        {
            var users = _friends.Keys.ToList();
            // Placements start at 1 for the top score.
            int placement = 1;
            foreach (var friend in users)
            {
                GameObject user = Instantiate(_user);
                user.GetComponent<FBUsers>().SetUser(friend, placement, _leaderboardPanel.transform);
                placement++;
            }
        }

        // Raised on failure too, after the panel is rebuilt.
        OnOnScoresReceived();
    }

    /// <summary>
    /// Posts only when logged in, and the post result is only logged. GetScores runs straight away
    /// without waiting for the post, so the reloaded board may not include the new score yet.
    /// </summary>
    public void SetScores()
    {
        if (FB.IsLoggedIn)
        {
            var scoreData = new Dictionary<string, string>();
            scoreData["score"] = Convert.ToString(CloudVariables.Highscore);
            FB.API("/me/scores", HttpMethod.POST, APICallback, scoreData);
        }

        GetScores();
    }

    /// <summary>
    /// Walks the board from the top and returns the last entry that beats the current run's total,
    /// that is, the closest one still ahead. For example, with scores 900, 500 and 200 and a total
    /// of 300, the entry with 500 is returned. Returns null when nobody is ahead or the board is
    /// empty.
    /// </summary>
    public Friend FindNextFriend()
    {
        Friend nextFriend = null;
        foreach (var item in _friends.Keys)
        {
            if (ScoreManager.Instance.ScoreTotal < item.Score)
            {
                nextFriend = item;
            }
            else
            {
                return nextFriend;
            }
        }

        return nextFriend;
    }

    /// <summary>
    /// Only logs out and shows the login buttons again; the leaderboard isn't rebuilt here.
    /// </summary>
    public void Logout()
    {
        FB.LogOut();
        foreach (GameObject item in _facebookLoginButtons)
        {
            item.SetActive(true);
        }
    }

    private void APICallback(IGraphResult result)
    {
        Debug.Log("Canceled: " + result.Cancelled + "; Error: " + result.Error + "; RawResult: " + result.RawResult);
    }

    private static void OnOnScoresReceived()
    {
        var handler = OnScoresReceived;
        if (handler != null) handler();
    }

    void GetFriendInviteReward(IAppInviteResult result)
    {
        if (result.Cancelled || result.Error != null)
        {
            return;
        }

        IDictionary<string, object> data = result.ResultDictionary;

        // The entry count is clamped to 0–50, and each entry is worth _friendInviteValue coins; 3
        // entries give 600.
        int numFriendsInvited = Mathf.Clamp(data.Count, 0, 50);

        PlayerInventory.AddCoins(numFriendsInvited * _friendInviteValue, false, string.Empty, false);
        
        Debug.Log("Friends invited:" + numFriendsInvited);
    }

    public void InviteFriend()
    {


        // The invite result, and any reward, is handled in GetFriendInviteReward.
        FB.Mobile.AppInvite(
                   new Uri("https://fb.me/YOUR_APP_LINK_ID"), null,
            GetFriendInviteReward
        );
    }
}
