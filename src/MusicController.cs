/*
 * Plays either the menu music or a rotating in-game track on one AudioSource. Because the source
 * ignores AudioListener.volume, the sound toggle that Game applies to the listener leaves music
 * alone. The separate music setting mutes only this source, by setting its volume to 0 at Start.
 */
using UnityEngine;

public class MusicController : MonoBehaviour {
	[SerializeField] private AudioClip MenuMusic;
	[SerializeField] private AudioClip[] IngameMusic;
	private int indiceIngameMusic;
	
	// Use this for initialization
	void Start () {
		DontDestroyOnLoad(gameObject);
		GetComponent<AudioSource>().ignoreListenerVolume = true;
		indiceIngameMusic = 0;
		setMenuMusic();
		if ( !Configuration.Instance.getMusic() ) {
			GetComponent<AudioSource>().volume = 0;
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void setInGameMusic() {
		// Round robin: with 3 tracks and index 2, track 2 plays and the index wraps to 0.
		GetComponent<AudioSource>().clip = IngameMusic[indiceIngameMusic];
		GetComponent<AudioSource>().Play();
		indiceIngameMusic++;
		if ( indiceIngameMusic == IngameMusic.Length ) {
			indiceIngameMusic = 0;
		}
	}
	
	public void setMenuMusic() {
		GetComponent<AudioSource>().clip = MenuMusic;	
		GetComponent<AudioSource>().Play();
	}
	
}
