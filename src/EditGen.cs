/*
 * Clicking this button loads the Resources prefab with the same name and places an editor copy one
 * unit to the right at z 2. The copy gets Clickable for dragging, and its NetFwoosh, ENIT,
 * walkaround, Shell and network view are disabled so that it stays still. Its box collider is made
 * solid, one unit square and centred, or added if absent, and its colour is made opaque. Box,
 * capsule and Suragate components are removed from its direct children.
 */
using UnityEngine;

public class EditGen : MonoBehaviour {

	
	public virtual void OnMouseUpAsButton () {
		Vector3 pos = transform.position;
		pos.z = 2;
		pos.x = pos.x+1;
		
		GameObject ob = (GameObject) Resources.Load(this.name);
		if (ob != null){
			GameObject go = (GameObject)Instantiate(ob, pos, transform.rotation);
			NetFwoosh o = (NetFwoosh)go.GetComponent("NetFwoosh");
			if (o != null) o.enabled = false;
			go.AddComponent(typeof(Clickable));
			go.name = this.gameObject.name;
			if (go.networkView != null) go.networkView.enabled = false;
			BoxCollider c = (BoxCollider) go.GetComponent(typeof(BoxCollider));
			if (c == null) go.AddComponent(typeof(BoxCollider));
			else {
				c.isTrigger = false;
				Vector3 size = c.size;
				size.x = 1;
				size.y = 1;
				c.size = size;
				Vector3 center = c.center;
				center.x = 0;
				center.y = 0;
				c.center = center;
			}
			ENIT en = (ENIT)go.GetComponent("ENIT");
			if (en != null) en.enabled = false;
			walkaround wa = (walkaround)go.GetComponent("walkaround");
			if (wa != null) wa.enabled = false;
			Shell sh = (Shell)go.GetComponent("Shell");
			if (sh != null) sh.enabled = false;
			Color col = go.renderer.material.color;
			col.a = 1;
			go.renderer.material.color = col;
			
			foreach (Transform t in go.transform){
				if (t.GetComponent("BoxCollider")!=null) {
					Destroy(t.GetComponent("BoxCollider"));
				}
				if (t.GetComponent(typeof(CapsuleCollider))!=null) {
					Destroy(t.GetComponent(typeof(CapsuleCollider)));
				}
				if (t.GetComponent(typeof(Suragate))!=null) {
					Destroy(t.GetComponent(typeof(Suragate)));
				}
			}
		}
		else print ("Null Obj");
	}
}
