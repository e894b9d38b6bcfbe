/*
 * Builds jaws from a top and a bottom piece, each with a start and an end object, and moves them
 * open or shut with iTween. Awake records each piece's resting local position and fills both paths
 * with Pathobj followers; Start fills the shared ht options that JawOpen and JawClosed reuse, so
 * those need Start to have run.
 */
using System.Collections;
using UnityEngine;
using System;

[System.Serializable]
public class Jaws : MonoBehaviour
{
	public Hashtable ht = new Hashtable();
	
	public Transform[]  pathtop;
	public GameObject thingytop;
	public int  itemnum = 3;

	
	public Transform[]  pathbot;
	public GameObject thingybot;


	public GameObject endjaw;
	public GameObject startjawbot;
	public GameObject endjawbot;
	
	
private Vector3 stop;
private Vector3 etop;
private Vector3 sbot;
private Vector3 ebot;
	
	public float waity;
	
		public bool flick;
	public void  Awake()
	{
		stop = transform.localPosition;
		etop = endjaw.transform.localPosition;
		sbot = startjawbot.transform.localPosition;
		ebot = endjawbot.transform.localPosition;
		
		iTween.Init(gameObject);
		GameObject o = null;
		
		int  j = 0;
                                float z = 0;
		while (j <= itemnum-1)
		{
			o = Instantiate(thingytop, transform.position, transform.rotation) as GameObject;
			o.AddComponent("Pathobj");
			// Spreads followers evenly along the path: itemnum 3 gives offsets 0, 0.333 and 0.667.
			z = (float)j/itemnum;
			Pathobj p = o.GetComponent("Pathobj") as Pathobj;
			p.setup(pathtop, z);
			o.name = name+"Bit"+z;
			j++;
		}

		j = 0;
		while (j <= itemnum-1)
		{
			o = Instantiate(thingybot, startjawbot.transform.position, startjawbot.transform.rotation) as GameObject;
			o.AddComponent("Pathobj");
			z = (float)j/itemnum;
			Pathobj p = o.GetComponent("Pathobj") as Pathobj;
			p.setup(pathbot, z);
			o.name = name+"Bit"+z;
			j++;
		}

	}
	
	void  Start()
	{
		
		ht.Add("position", Vector3.zero);
			ht.Add("islocal", true);

			// islocal makes MoveTo use the local positions stored in Awake; each move lasts 1
			// second.
			ht.Add("time", 1);
	}
	
	void Update()
	{
		
	}

	public void  JawOpen()
	{
		
		// Only position changes between calls; opening lifts the top end 0.128 and drops the
		// bottom end 0.16, while the start pieces move 0.0032.
		Vector3 s = etop;
		s.y +=0.128f;
			ht["position"] = s;
		iTween.MoveTo(endjaw, ht);
		s = stop;
		s.y +=0.0032f;
		ht["position"] = s;
		iTween.MoveTo(gameObject, ht);
		
		s = ebot;
		s.y -=0.16f;
		ht["position"] = s;
		iTween.MoveTo(endjawbot, ht);
		s = sbot;
		s.y -=0.0032f;
		ht["position"] = s;
		iTween.MoveTo(startjawbot, ht);
	}
	
	public void  JawClosed()
	{
		// Closing returns all four pieces to the positions recorded in Awake.
		ht["position"] = ebot;
		iTween.MoveTo(endjawbot, ht);
	
		ht["position"] = etop;

		iTween.MoveTo(endjaw, ht);
	
		ht["position"] = sbot;
		iTween.MoveTo(startjawbot, ht);
	
		ht["position"] = stop;

		iTween.MoveTo(gameObject, ht);
		
		

	}


	
}
