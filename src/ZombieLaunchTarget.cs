/*
 * Landing spot that answers launch-triggered messages by sending itself in
 * launch-target-available, but only when the launch origin is far enough away.
 */
using UnityEngine;

public class ZombieLaunchTarget : MonoBehaviour 
{
    private Transform trans;
    
    public float arrivalDistance = 3;
    public float minLaunchDistance = 5;

    private void Awake()
    {
        trans = transform;
        
        MessagePasser.subscribe("launch-triggered", OnLaunchTrigger);
    }
    
    public Vector3 GetLaunchDestination(Vector3 origin)
    {
        Vector3 diff = origin - trans.position;
        diff.y = 0;
        
        // Lands arrivalDistance short of the target on the side facing the origin, at the target's
        // height: target (0,0,0), origin (10,5,0) and distance 3 give (3,0,0).
        return trans.position + diff.normalized * arrivalDistance;
    }
    
    public Vector3 GetLocation()
    {
        return trans.position;
    }
    
    private void OnLaunchTrigger(string messageType, System.Collections.Hashtable args)
    {
        if(args == null || !args.ContainsKey("origin"))
            return;
        
        Vector3 origin = (Vector3)args["origin"];
        
        // Compares squared distances, 25 for the default 5, without a square root.
        if((origin - trans.position).sqrMagnitude < minLaunchDistance*minLaunchDistance)
            return;
        
        args = new System.Collections.Hashtable();
        args["target"] = this;
        
        MessagePasser.send("launch-target-available", args);
    }
}
