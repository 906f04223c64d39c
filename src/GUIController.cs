/*
 * Swaps the GUI prefab instance to match a game state: each case instantiates the prefab for that
 * state and destroys the instances it replaces, and pause and begin also mute or restore the
 * global audio volume.
 */
using UnityEngine;

public class GUIController : MonoBehaviour {
    [SerializeField] GameObject GuiEndGameType;
    [SerializeField] GameObject GuiInGameType;
    [SerializeField] GameObject GuiInGameOptionsType;

	GameObject _guiEndGame;
	GameObject _guiInGame;
	GameObject _guiInGameOptions;
	
	void Start () {	
	}
	
	public void changeGui( eGameState pState){
		switch( pState ){
		case eGameState.end:
			_guiEndGame = (GameObject)Instantiate( GuiEndGameType, Vector3.zero, new Quaternion(0, 0, 0, 0));
			Destroy( _guiInGame);
			Destroy( _guiInGameOptions);
			break;
		case eGameState.begin:
			_guiInGame = (GameObject)Instantiate( GuiInGameType, Vector3.zero, new Quaternion(0, 0, 0, 0));
			Destroy( _guiEndGame);
			Destroy( _guiInGameOptions);
			// Volume is restored only when sound is enabled in the configuration, so with sound
			// off the game stays muted after a pause.
			if( Configuration.Instance.getSound() == true){
				AudioListener.volume = 1.0f;
			}
			break;
		case eGameState.pause:
			_guiInGameOptions = (GameObject)Instantiate( GuiInGameOptionsType, Vector3.zero, new Quaternion(0, 0, 0, 0));
			AudioListener.volume = 0.0f;
			Destroy( _guiInGame);
			break;
		default:
			break;
		}
	}
}
