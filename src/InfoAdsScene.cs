using UnityEngine;

public class InfoAdsScene : MonoBehaviour {

	[SerializeField]
	private string nameScene;

	private CGAds mAds;

	void Start(){
		mAds = GameObject.Find ("CGAds").GetComponent<CGAds> ();
		mAds.setScene (nameScene);
	}

	void OnDestroy () {
		// mAds is set in Start; OnDestroy before Start would throw here.
		mAds.destroyBanner();
	}

}
