/*
 * Wraps the zombie's Animator, found on this object or on a child. It registers both itself and
 * the Animator to be disabled on "pause", and it offsets each zombie's walk cycle at random.
 * Properties read and write Animator parameters by name. Animation names reported through
 * OnAnimationEnd are kept until ClearAnimationsFinished, and HasAnimationFinished checks them.
 */
using UnityEngine;
using System.Collections.Generic;

public class ZombieAnimation : MonoBehaviour {

	private Animator anim;
	private Dictionary<string,bool> finishedAnimations;

	public class Parameter {
		public const string Idle = "idle";
		public const string Attack = "attack";
		public const string Dead = "dead";
		public const string Run = "run";
		public const string Vulnerable = "vulnerable";
		public const string AttackDirection = "attack-direction";

		private static Parameter _instance;
		private Dictionary<string,int> hashLookup;

		public static Parameter Instance {
			get {
				// The constructor assigns _instance itself, so the result of this new is not kept.
				if (_instance == null) new Parameter();
				return _instance;
			}
		}

		/// <summary>
		/// Returns the name unchanged, so the Animator calls get the parameter string itself, not a
		/// hash from hashLookup.
		/// </summary>
		public static string getHash(string name) {
			return name;
		}

		public Parameter() {
			_instance = this;
			hashLookup = new Dictionary<string,int>();
			hashLookup.Add(Idle,Animator.StringToHash(Idle));
			hashLookup.Add(Attack,Animator.StringToHash(Attack));
			hashLookup.Add(Dead,Animator.StringToHash(Dead));
			hashLookup.Add(Vulnerable,Animator.StringToHash(Vulnerable));
		}
	}
	
	// Use this for initialization
	void Awake () {
		anim = GetComponent<Animator>();
		// The fallback lets the component sit on a root whose Animator lives on a child model.
		if (anim == null) anim = GetComponentInChildren<Animator>();

		finishedAnimations = new Dictionary<string, bool>();
		BehaviourDisabler.Register("pause",this);
		BehaviourDisabler.Register("pause",anim);

		// Random.value in [0,1] is used as a normalized time, so each zombie starts at a different
		// point in its walk loop.
		anim.Play("Walk",0,Random.value);
		// Start with a random animation offset and wiggle weight
		// so zombies don't move in sync
		if (anim.layerCount > 1) {
			anim.Play("Wiggle",1,Random.value);
			anim.SetLayerWeight(1,Random.value * 2.5f);
		}
	}

	public void OnAnimationEnd(string name) {
		// Duplicates are ignored, and every stored flag is true, so a name counts as finished once
		// it has been reported.
		if (!finishedAnimations.ContainsKey(name)) {
			finishedAnimations.Add(name,true);
		}
	}

	public void ClearAnimationsFinished() {
		finishedAnimations.Clear();
	}

	public bool HasAnimationFinished(string name) {
		if (!finishedAnimations.ContainsKey(name)) {
			return false;
		}
		return finishedAnimations[name];
	}

	public bool IsCurrentState(string name) {
		// Checks only layer 0, and the name must be prefixed with "Base Layer." to match.
		return anim.GetCurrentAnimatorStateInfo(0).IsName("Base Layer."+name);
	}

	public float speed {
		get { return anim.speed; }
		set { anim.speed = value; }
	}
	public bool idle {
		get { return anim.GetBool(Parameter.getHash(Parameter.Idle)); }
		set { anim.SetBool(Parameter.getHash(Parameter.Idle),value); }
	}
	
	public bool run {
		get { return anim.GetBool("run"); }
		set { anim.SetBool("run",value); }
	}

	public bool attack {
		get { return anim.GetBool("attack"); }
		set { anim.SetBool("attack",value); }
	}

	public bool dead {
		get { return anim.GetBool("dead"); }
		set { anim.SetBool("dead",value); }
	}

	public bool vulnerable {
		get { return anim.GetBool("vulnerable"); }
		set { anim.SetBool("vulnerable",value); }
	}

	public float attackDirection {
		get { return anim.GetFloat("attack-direction"); }
		set { anim.SetFloat("attack-direction",value); }
	}
}
