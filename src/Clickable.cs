/*
 * Lets the editor drag an object, or its parent, across the camera's view with the mouse, snapping
 * x and y to quarter units while keeping z. OnMouseDown stores the offset between the grab point
 * and the object in startpos, and OnMouseDrag subtracts it so the object does not jump to the
 * cursor. A right-click while hovering, or a release with space held, turns it 90 degrees about z.
 * Each release reports the object to the editor's EditSaveNLoad through SetLast.
 */
using UnityEngine;

public class Clickable : MonoBehaviour {
	
	private Camera cam;
	public bool locky = false;
	public bool moveparent = false;
	public EditSaveNLoad ESL;
	private bool mover = false;
	private bool shift = false;
	public bool istab = false;
	private GameObject tabsort;
	public int tind;
	
	public Vector3 startpos;
	
	public virtual void Awake () {
		ESL = (EditSaveNLoad)GameObject.Find("Editor").GetComponent("EditSaveNLoad");
		if (istab) tabsort = GameObject.Find("TabSort");
	}
	
	public virtual void OnMouseOver () {
		mover = true;
	}
	
	public virtual void OnMouseUp () {
		if (shift) transform.Rotate(new Vector3(0,0,90));
		ESL.SetLast(gameObject);
	}

	public virtual void OnMouseDrag () {
  		cam = Camera.main;
		float pz = gameObject.transform.position.z;
  		Ray ray = cam.ScreenPointToRay(Input.mousePosition);
		
		Vector3 vecPos = Vector3.zero;
		if (!moveparent) vecPos = ray.direction * Vector3.Distance( gameObject.transform.position, cam.transform.position );
		else vecPos = ray.direction * Vector3.Distance( gameObject.transform.parent.position, cam.transform.position );
		
		float pty = transform.position.y;
		
  		vecPos = vecPos + cam.transform.position - startpos;
  		
  		// Multiplying by 4, rounding and dividing by 4 snaps to 0.25 steps: 1.37 becomes 5.48,
  		// rounds to 5, then gives 1.25.
  		vecPos.x = Mathf.Round(vecPos.x *4)/4; 
  		vecPos.y = Mathf.Round(vecPos.y *4)/4; 
  		
  		vecPos.z = pz;
  		

		if (moveparent) gameObject.transform.parent.position = vecPos - transform.localPosition;
  		else gameObject.transform.position = vecPos ;
  		
  		if (locky) {
 			Vector3 tmpvec = gameObject.transform.position;
	 		tmpvec.y = pty;
 			gameObject.transform.position = tmpvec;
  		}	
  	}
  	
  	public virtual void Update () {
  		shift = Input.GetKey ("space");
  		if (Input.GetMouseButtonDown(1)&&mover) {
  			transform.Rotate(new Vector3(0,0,90));
  			print (transform.rotation);
  		}
  		// mover is cleared every frame and set again by OnMouseOver, so a right-click only rotates
  		// while the cursor is over the object.
  		mover = false;
  	}

	public virtual void OnMouseDown () {
  		cam = Camera.main;
  		Ray ray = cam.ScreenPointToRay(Input.mousePosition);
  		
		Vector3 vecPos = Vector3.zero;
		if (!moveparent) vecPos = ray.direction * Vector3.Distance( gameObject.transform.position, cam.transform.position );
		else vecPos = ray.direction * Vector3.Distance( gameObject.transform.parent.position, cam.transform.position );
  		
  		startpos = vecPos + cam.transform.position - transform.position;
  		
  		if (istab) tabsort.SendMessage("Front",tind);
  	}
}
