/*
 * Empty Update and Main hooks; the component adds no behaviour.
 */
using UnityEngine;

public class MultiClicker : MonoBehaviour {
	public virtual 	 void  Update (  ) {
		
	}
	public virtual void Main () {
		
	}
}
