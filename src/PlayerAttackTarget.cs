using UnityEngine;
using System.Collections;

public class PlayerAttackTarget : ActorAttackTarget {
	public override void _onAttack(ActorAttack attacker, int damage, Vector3? direction, Vector3? location) {
		// Impact the player however many times this is attacked
		for(int i=0; i<damage; i++)
			MessagePasser.send("player-damage", null);

		// Send damage reaction messages
		if(damage > 0) {
			Hashtable args = new Hashtable();
			if(direction != null)
				args["direction"] = direction.Value;
			if(location != null)
				args["location"] = location.Value;
			
			// Only the attacker's type name is passed along, not the object itself.
			args["attacker"] = attacker.GetType().Name;
			
			MessagePasser.send("player-damage-reaction", args);
		}
	}
}
