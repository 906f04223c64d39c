// Stand-in for the sign-in, leaderboard, achievement and share service. There is no sign-in
// service here: it logs what it was given.
using UnityEngine;

public class CGAdsSocial
{
    static CGAdsSocial s_instance;

    public static CGAdsSocial Instance
    {
        get
        {
            if (s_instance == null) s_instance = new CGAdsSocial();
            return s_instance;
        }
    }

    public void NormalAcheivement(string id, float progress)
    {
        Debug.Log("CGAdsSocial: achievement " + id + " " + progress);
    }

    public void IncrementalAcheivement(string id, int steps)
    {
        Debug.Log("CGAdsSocial: achievement " + id + " +" + steps);
    }

    public void PostLeaderBoard(string id, long score)
    {
        Debug.Log("CGAdsSocial: leaderboard " + id + " " + score);
    }

    public void ShowLeaderBoard()
    {
        Debug.Log("CGAdsSocial: show leaderboard");
    }

    public void ShowAcheivement()
    {
        Debug.Log("CGAdsSocial: show achievements");
    }

    public void shareText(string text, string url)
    {
        Debug.Log("CGAdsSocial: share " + url);
    }
}
