/*
 * On enable, this turns off emission on every child particle system, then turns it back on one
 * frame later and replays each system with its children.
 */
using UnityEngine;
using System.Collections;

public class CFX_ShurikenThreadFix : MonoBehaviour
{
	private ParticleSystem[] systems;
	
	void OnEnable()
	{
		systems = GetComponentsInChildren<ParticleSystem>();
		foreach (var ps in systems)
			ps.enableEmission = false;
		
		StartCoroutine("WaitFrame");
	}
	
	IEnumerator WaitFrame()
	{
		yield return null;
		foreach (var ps in systems)
		{
			ps.enableEmission = true;
			ps.Play(true);
		}
	}	
}
