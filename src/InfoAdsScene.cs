using UnityEngine;

public class InfoAdsScene : MonoBehaviour {

	[SerializeField]
	private string nameScene;

	private CGAds mInfo;

	void Start(){
		mInfo = GameObject.Find ("CGAds").GetComponent<CGAds> ();
		mInfo.setScene (nameScene);
	}

	void OnDestroy () {
		// mInfo is set in Start; OnDestroy before Start would throw here.
		mInfo.destroyBanner();
	}

}
