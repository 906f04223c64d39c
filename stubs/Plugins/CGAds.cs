// Stand-in for the ad service (banners and interstitials). There is no ad network here: it logs
// what it was asked. It lives on the object "CGAds" for the whole run.
using UnityEngine;

public class CGAds : MonoBehaviour
{
    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    public void setScene(string sceneName)
    {
        Debug.Log("CGAds: scene " + sceneName);
    }

    public void destroyBanner()
    {
        Debug.Log("CGAds: banner removed");
    }

    public void ShowInterstital(bool rewarded)
    {
        Debug.Log("CGAds: interstitial" + (rewarded ? " (reward)" : ""));
    }
}
