/*
 * Fills one row of a multiplayer list, either for an existing match or for a social-network friend
 * who can be challenged or invited. Set(Match) picks the play-button label from the match state
 * and shows the scores and turn flag at once through the private Set overload. It then fills in
 * the opponent's name and picture when the asynchronous profile request returns, falling back to
 * the plain user name. Set(FriendData) hides the match details and shows install-status text
 * instead.
 */
using UnityEngine;

public class MultiplayerMenu : MonoBehaviour 
{
    public Match match { get; set; }
    public IFacebook.FriendData facebookData { get; set; }
    
    public BravoText opponentName;
    public BravoText wins;
    public BravoText losses;
    public BravoText awaitingTurn;
    public BravoText facebookInfoTxt;
    public BoundingBoxButton playButton;
    public BoundingBoxButton deleteMatchButton;
    public BravoText playButtonTxt;
    public GameObject image;
    public GameObject registeredMatchNode;

    //------------------------------------------------------------------------/
    // Public Functions
    //------------------------------------------------------------------------/
    public void Set(Match _match)
    {
        match = _match;
        // States not listed here, such as AwaitingTurn, leave the label unchanged; the private Set
        // hides the play button in that case.
        switch(match.RaceState)
        {
            case Match.MatchState.WatchingResults:
                playButtonTxt.SetKey("ASSYNCH_WATCH");
                break;
            case Match.MatchState.RaceAgainstOpponent:
                playButtonTxt.SetKey("ASSYNCH_RACE");
                break;
            case Match.MatchState.RecordingRaceForOpponent:
                playButtonTxt.SetKey("ASSYNCH_SEND");
                break;
        }
        
        Match.PlayerData player = _match.GetPlayer(TRN2Utils.GetAssynchPlayerIdx(_match));
        // A match has two players, so (idx + 1) % 2 picks the other one: index 0 gives 1, index 1
        // gives 0.
        Match.PlayerData opponent = _match.GetPlayer((TRN2Utils.GetAssynchPlayerIdx(_match) + 1) % 2);
        
        // With no stored object id the opponent has no backend record, so this row offers no
        // delete button.
        if (string.IsNullOrEmpty(opponent.user.objectId))
        {
            deleteMatchButton.gameObject.SetActive(false);
        }
        
        // Shows the scores and turn state immediately, with a blank name and no image, so the row
        // is usable before any network reply.
        Set(string.Empty, player.score, opponent.score, _match.RaceState == Match.MatchState.AwaitingTurn, string.Empty);
        
        // Captured so the callbacks can check that the row still exists; Unity's overloaded ==
        // makes a destroyed GameObject compare equal to null.
        GameObject localThis = this.gameObject;
        opponent.user.GetFacebookData(delegate(IFacebook.FriendData facebookData)
        {
            if (localThis != null) // to avoid the case that this was destroyed when the request finishes
            {
                if (facebookData != null)
                {
                    Set(facebookData.name, player.score, opponent.score, _match.RaceState == Match.MatchState.AwaitingTurn, facebookData.pictureURL);
                }
                else
                {
                    // Without profile data, the opponent's user name is fetched instead and shown
                    // with no picture.
                    opponent.user.GetUserName(delegate(string userName)
                    {
                        if (localThis != null)
                        {
                            Set(userName, player.score, opponent.score, _match.RaceState == Match.MatchState.AwaitingTurn, string.Empty);
                        }
                    });
                }
            }
        });
    }
    
    /// <summary>
    /// Switches the row to match mode and fills it; _awaiting shows either the awaiting label or
    /// the play button, never both. The picture coroutine runs on Blackboard.Instance rather than
    /// on this component.
    /// </summary>
    private void Set(string _name, int _wins, int _losses, bool _awaiting, string _imageURL)
    {
        registeredMatchNode.SetActive(true);
        facebookInfoTxt.gameObject.SetActive(false);
        
        opponentName.SetText(_name);
        wins.SetText(_wins);
        losses.SetText(_losses);
        awaitingTurn.gameObject.SetActive(_awaiting);
        playButton.gameObject.SetActive(!_awaiting);
        
        if (_imageURL != string.Empty)
        {
            Blackboard.Instance.StartCoroutine(TRN2Utils.LoadImage(_imageURL, image));
        }
    }
    
    /// <summary>
    /// Friend mode hides the score node and shows a status text. An installed friend gets a
    /// challenge button; otherwise the button invites, and its text's top and bottom colors are
    /// both set to the same fixed color.
    /// </summary>
    public void Set(IFacebook.FriendData _friendData)
    {
        registeredMatchNode.SetActive(false);
        facebookInfoTxt.gameObject.SetActive(true);
        
        opponentName.SetText(_friendData.name);
        
        if (_friendData.pictureURL != string.Empty)
        {
            Blackboard.Instance.StartCoroutine(TRN2Utils.LoadImage(_friendData.pictureURL, image));
        }
        
        facebookData = _friendData;
        if (_friendData.installed)
        {
            playButtonTxt.SetKey("ASSYNCH_CHALLENGE");
            facebookInfoTxt.SetKey("ASSYNCH_USER_READY");
        }
        else
        {
            playButtonTxt.SetKey("ASSYNCH_INVITE");
            facebookInfoTxt.SetKey("ASSYNCH_USER_NOT_REGISTERED");
            EasyFontTextMesh text = playButton.GetComponentInChildren<EasyFontTextMesh>();
            text.FontColorTop = new Color(0.96078431372549019607843137254902f, 0.58431372549019607843137254901961f, 0.0f);
            text.FontColorBottom = new Color(0.96078431372549019607843137254902f, 0.58431372549019607843137254901961f, 0.0f);
        }
    }
}
