/*
 * MenuButton returns to the menu and RestartButton restarts the game; other names are ignored.
 */
using UnityEngine;

public class PostGameMenu : MenuController 
{
	public override void OnButtonPress(string name)
	{
        switch(name)
        {
            case "MenuButton":
                GameStates.GoToMenu();
                break;
            case "RestartButton":
                GameStates.RestartGame();
                break;
        }
	}
}
