/*
 * Back and each of the four Equip buttons return one level through MenuNavigation; other names are
 * ignored.
 */
using UnityEngine;

public class EquipmentSelectMenu : MenuController 
{
	public override void OnButtonPress(string name)
	{
        if(name == "BackButton")
        {
            MenuNavigation.GoBack(1);
        }
        else if(name == "EquipA" || name == "EquipB" || name == "EquipC" || name == "EquipD")
        {
			MenuNavigation.GoBack(1);
        }
	}
}
