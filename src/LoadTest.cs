/*
 * Standalone viewer that reads a fixed .tpn file from the working directory into a new GameObject
 * and offers an Exit button back to the Editor scene. Load parses the same line format as
 * LevelGen.Load. It fetches prefabs directly from Resources, adds no NetFwoosh, and prints each
 * line it reads.
 */
using UnityEngine;
using System.IO;
using UnityScript.Lang;


public class LoadTest : MonoBehaviour{
	public GUISkin guiskin;

	public virtual void  Awake (  ) {
		Load("workingnugget.tpn");
	}
	
	public virtual void  OnGUI (  ) {
		GUI.skin = guiskin;
		// The button is 50 by 50 pixels and sits 10 pixels in from the bottom-right corner.
		if(GUI.Button(new Rect(Screen.width - 60,Screen.height - 60, 50, 50),"Exit")) {
			Application.LoadLevel("Editor");
		}
	}
	public virtual GameObject   Load ( string path){
		GameObject newlevel = new GameObject();
		using StreamReader sr = new StreamReader(path);
		string inl =  sr.ReadLine();
		MonoBehaviour.print(inl);
		// The first line must be an integer, or parsing throws.
		int size = int.Parse(inl);
		GameObject tempind = null;
		inl = sr.ReadLine();
		while(inl != null)
		{
			MonoBehaviour.print(inl);
			string[] strTemp;
			string[] strVec;
			strTemp = inl.Split(":"[0]);
			string res = strTemp[0];
			GameObject gameobject = (GameObject) Resources.Load(res);
			if (gameobject != null)
			{
				if (gameobject.GetComponent(typeof(NetworkView)) != null) {
					gameobject = (GameObject)Instantiate(Resources.Load("Suragate"));
				} else {
					gameobject = (GameObject) Instantiate(gameobject);
				}
				gameobject.name = res;
				if(res == "PipeEntrance") {
					if(tempind == null) {
						tempind = gameobject;
					}else {
						((Pipe) gameobject.GetComponent(typeof(Pipe))).endpipe = tempind;
						((Pipe) tempind.GetComponent(typeof(Pipe))).endpipe = gameobject;
						tempind = null;
					}
				}
				string s = strTemp[1];
				strVec = s.Split(","[0]);
				Vector3 temppos = new Vector3();
				temppos.x =  float.Parse(strVec[0], System.Globalization.CultureInfo.InvariantCulture);
				temppos.y =  float.Parse(strVec[1], System.Globalization.CultureInfo.InvariantCulture);
				temppos.z =  float.Parse(strVec[2], System.Globalization.CultureInfo.InvariantCulture);
				
				string Rot0 = strTemp[2];
				
				gameobject.transform.position = temppos;
				float zrot = float.Parse(Rot0, System.Globalization.CultureInfo.InvariantCulture);
				
				gameobject.transform.eulerAngles = new Vector3(gameobject.transform.eulerAngles.x, gameobject.transform.eulerAngles.y , zrot);
				gameobject.transform.parent = newlevel.transform;
			}
			
			// Objects named outright are placed and then destroyed, so they never stay in the
			// viewed level.
			if(res == "outright") {
				Destroy(gameobject);
			}
			inl = sr.ReadLine();
		}
		sr.Close();
		return newlevel;
	}
}
