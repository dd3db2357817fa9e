/*
 * EquipmentLeft opens the equipment menu; StartButton hides this menu downwards, clears the
 * navigation stack and then starts the game.
 */
using UnityEngine;

public class PreGameMenu : MenuController
{
    public override void OnButtonPress(string name)
    {
        if(name == "EquipmentLeft")
        {
            MenuNavigation.GoTo("Menu-Equipment-Select", 1);
        }
        else if(name == "StartButton")
        {
            Hide(Vector3.down, 1);
            MenuNavigation.ClearStack();
            GameStates.StartGame();
        }
    }
}
