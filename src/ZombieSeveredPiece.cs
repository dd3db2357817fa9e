/*
 * Waits for the piece's Animator to reach Die-Complete and then for half a second more. It then
 * sinks the piece one unit over one second with iTween and destroys it once no tweens remain.
 */
using UnityEngine;
using System.Collections;

public class ZombieSeveredPiece : MonoBehaviour {

	// Use this for initialization
	void Start () {
		StartCoroutine(cleanupRoutine());
	}

	IEnumerator cleanupRoutine() {
		Animator anim = GetComponent<Animator>();
		AnimatorStateInfo info = anim.GetCurrentAnimatorStateInfo(0);
		while (!info.IsName("Base.Die-Complete")) {
			yield return new WaitForEndOfFrame();
			info = anim.GetCurrentAnimatorStateInfo(0);				
		}
		yield return new WaitForSeconds(0.5f);
		Hashtable args = new Hashtable();
		args["position"] = transform.position - Vector3.up*1f;
		args["time"] = 1;
		args["easetype"] = iTween.EaseType.easeInQuad;
		iTween.MoveTo(gameObject,args);
		
		// Counts every tween on the object, not only this sinking one.
		while (iTween.Count(gameObject) > 0) {
			yield return new WaitForEndOfFrame();
		}
		Destroy(gameObject);
	}
}
