/*
 * Sets up a network-instantiated player. The owner's copy survives scene loads and gets a camera
 * following it. Remote copies swap local control for network control and enable their Detector
 * only on the server.
 */
using UnityEngine;

[System.Serializable]
public class PlayerNetworkInit : MonoBehaviour {

	public GameObject Cam;
	
	public void OnNetworkInstantiate (NetworkMessageInfo msg) {
		
		if (networkView.isMine) {
			
			DontDestroyOnLoad(gameObject);
			GameObject cam = (GameObject)Instantiate(Cam, transform.position, transform.rotation);
			DontDestroyOnLoad(cam);
			Vector3 pos = cam.transform.position;
			// Keeps the spawn x and y but sets the camera's z to -600.
			pos.z = -600;
			cam.transform.position = pos;
			FollowOnX fx = (FollowOnX)cam.GetComponent(typeof(FollowOnX));
			fx.target = gameObject;
			Camera.main.backgroundColor = ((GameLauncher)GameObject.Find ("GameLauncher").GetComponent(typeof(GameLauncher))).BackgroundColor;			

		} else {
			if (Network.isServer)
			transform.FindChild("Detector").gameObject.SetActiveRecursively(true);
			else
			transform.FindChild("Detector").gameObject.SetActiveRecursively(false);

			name = name + "Remote";
			CharControler cc = (CharControler)GetComponent(typeof(CharControler));
			cc.enabled = false;

			NetCharCon nc = (NetCharCon)GetComponent("NetCharCon");
			nc.enabled = true;
			
	
		}

	}
}
