/*
 * Mirrors server-side level objects to clients. After half a second, and once a NetCom object
 * exists, the server sends a buffered NetBuild RPC with the object's name, instance id, position
 * and z rotation. It then renames the object "g" plus that id and sends extra data for pipe
 * entrances, warp pipes and level ends. The remaining methods route removal and flicker calls
 * through NetCom using that shared name.
 */
using UnityEngine;
using System.Collections;


[System.Serializable]
public class NetFwoosh : MonoBehaviour {

	public bool realobj = false;
	public GameObject GI = null;
	public bool DontNetBuild = false;

	public IEnumerator Start () {

		yield return new WaitForSeconds(0.5f);
		while (GI == null)
		{
			GI = GameObject.FindGameObjectWithTag("NetCom");
			// Waits one frame between searches so the loop does not stall the game.
			if (GI == null) yield return null;
		}
			
		if(Network.isServer && DontNetBuild == false) {
		
			realobj = true;
			
			if (name.Contains("(Clone)"))
				name = name.Replace("(Clone)",string.Empty);

			GI.networkView.RPC("NetBuild", RPCMode.OthersBuffered, name, GetInstanceID(), transform.position, transform.rotation.eulerAngles.z);
			
			string lastname = name;
			name = "g"+GetInstanceID();
			
			if (lastname == "PipeEntrance")
			{
				Pipe epp = (Pipe)gameObject.GetComponent("Pipe");
				GameObject end = epp.endpipe;
				// The link is sent only when the end pipe's name already starts with g, the
				// renamed form.
				if (end != null && end.name.StartsWith("g"))
				GI.networkView.RPC("NetPipe", RPCMode.OthersBuffered, name, end.name);
			}
			
			
			if (lastname == "WarpPipe")
			{
				WarpPipe wp = (WarpPipe)gameObject.GetComponent("WarpPipe");
				GI.networkView.RPC("NetWarp", RPCMode.OthersBuffered, name, wp.level, wp.WarpText);
			}
			
			if (lastname == "LevelEnd")
			{
				EndofLevel eol = (EndofLevel)gameObject.GetComponent("EndofLevel");
				GI.networkView.RPC("NetZone", RPCMode.OthersBuffered, name, eol.WarpLev, eol.WarpText);	
			}
			
		}
		
		
	}
	
	public void nuke () {
	
		GI.SendMessage("ToastMe", name);
	
	}



	public void DeBrick () {
	
		GI.networkView.RPC("Deflicker", RPCMode.All, name);
	
	}

	public void ReBrick () {
		GI.networkView.RPC("Reflicker", RPCMode.All, name);
	
	}

}
