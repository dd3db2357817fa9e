/*
 * Bobbing tutorial arrow: if placed above 20% of the main camera's viewport height it is turned
 * upside down, then it ping-pongs half a unit along its up axis, ignoring the time scale so it
 * moves even if Time.timeScale is zero.
 */
using UnityEngine;
using System.Collections;

public class TutorialIndicator : MonoBehaviour 
{
    private void Awake()
    {
        Transform trans = transform;
        Vector3 viewPortPos = Camera.main.WorldToViewportPoint(trans.position);

        if(viewPortPos.y > 0.2f)
            trans.localRotation = Quaternion.Euler(0, 0, 180);

        Hashtable moveTweenArgs = new Hashtable();
        moveTweenArgs["position"] = trans.localPosition + (trans.up * 0.5f);
        moveTweenArgs["time"] = 1;
        moveTweenArgs["easetype"] = iTween.EaseType.easeInOutQuad;
        moveTweenArgs["islocal"] = true;
        moveTweenArgs["looptype"] = iTween.LoopType.pingPong;
        moveTweenArgs["ignoretimescale"] = true;
		
		iTween.MoveTo(gameObject, moveTweenArgs);
    }
}
