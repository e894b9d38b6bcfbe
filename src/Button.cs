/*
 * A one-shot pad: the first Player to enter it sends two configured messages to two target
 * objects, then the pad destroys itself.
 */
using System;
using UnityEngine;

[Serializable]
public class Button : MonoBehaviour
{
	public GameObject @object;
	public string message;
	public GameObject object2;
	public string message2;
	private bool t;

	public virtual void OnTriggerEnter(Collider c)
	{
		if (c.tag == "Player" && !t)
		{
			// t blocks a second entry before the deferred Destroy takes effect.
			t = true;
			@object.SendMessage(message, SendMessageOptions.DontRequireReceiver);
			object2.SendMessage(message2, SendMessageOptions.DontRequireReceiver);
			UnityEngine.Object.Destroy(gameObject);
		}
	}

	public virtual void Update()
	{
	}
}
