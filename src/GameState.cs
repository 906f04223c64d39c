/*
 * Stores the current game state and sets Time.timeScale for it: pause stops time, begin nearly
 * stops it, and play and end run at normal speed. Other states keep the current scale. Every
 * change also tells the GUI controller on "GUI Camera".
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class GameState
{
	private eGameState _gameState;

	public void setGameState(eGameState pState)
	{
		if (pState == eGameState.pause)
		{
            Time.timeScale = 0f;
		}
		else
		{
			if (pState == eGameState.begin)
			{
				Time.timeScale = 0.00001f;
			}
			else
			{
				if (pState == eGameState.play || pState == eGameState.end)
				{
					Time.timeScale = 1f;
				}
			}
		}
		this._gameState = pState;
		GameObject.Find("GUI Camera").GetComponent<GUIController>().changeGui(pState);
	    
	}

	public eGameState getGameState()
	{
		return this._gameState;
	}
}
