/*
 * Builds a run of level chunks on the server. StartLoading reads every .tpn file in the levelname
 * directory through Load and keeps the chunks whose numeric name is within the difficulty.
 * MakeAnother then places one chunk at lastpos per call until the quota or the list runs out, and
 * sets EndChunk there once. Awake creates Loadotron, which Load depends on, and scales the quota,
 * so Awake has to run first.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using UnityScript.Lang;
public class LevelGen : MonoBehaviour {
	public bool amountoverride = false;
	
	public GameObject CheckPoints;
	bool Ended= false;
	public GameObject StartChunk;
	public GameObject[] Chunks;
	public GameObject[] NChunks;
	public GameObject[] HChunks;
	public GameObject[] IChunks;
	public GameObject EndChunk;
	public Vector3 lastpos = Vector3.zero;
	public string levelname;
	public bool enoverride;
	int hardnessmod;

	public Loader Loadotron;
	public virtual void setlastpos( Vector3 v  ) {
		lastpos = v;
	}
	
	/// <summary>
	/// Each line after the first has the form Resource:x,y,z:zRotation and is parsed with the
	/// invariant culture. A resource for which Loadotron.Load returns null is skipped, and a prefab
	/// that has a NetworkView is replaced by a Suragate instance.
	/// </summary>
	public virtual GameObject Load ( string path  )
	{
		GameObject newlevel = new GameObject();
		using StreamReader sr = new StreamReader(path);
		string inl =  sr.ReadLine();
		// StartLoading parses this first line as the chunk's difficulty. In the other gentype mode
		// every chunk is named 1 instead.
		if(PlayerPrefs.GetInt("gentype",0) == 0 && !enoverride) {
			newlevel.name = inl;
		}else {
			newlevel.name = "1";
		}
		GameObject tempind = null;
		inl = sr.ReadLine();
		while(inl != null)
		{
			string[] strTemp;
			string[] strVec;
			strTemp = inl.Split(":"[0]);
			string res = strTemp[0];
			GameObject gameobject = Loadotron.Load(res);
			if (gameobject != null)
			{
				if (gameobject.GetComponent(typeof(NetworkView)) != null) {
					gameobject = (GameObject)Instantiate(Loadotron.Load("Suragate"));
				} else {
					gameobject = (GameObject) Instantiate(gameobject);
					if(gameobject.GetComponent("NetFwoosh") == null) {
						gameobject.AddComponent(typeof( NetFwoosh));
					}
				}
				
				gameobject.name = res;
				// PipeEntrance objects are linked in pairs in file order, so the first and second
				// point at each other, then the third and fourth. An odd last one stays unlinked.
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
			inl = sr.ReadLine();
		}
		sr.Close();
		return newlevel;
	}
	public virtual void Awake () {
		if(Network.isServer) {
			Debug.Log("Awaken");
			Loadotron = (Loader) gameObject.AddComponent("Loader");
			// For example, a stored hardness of 2 gives hardnessmod 3, so the default 10 chunks
			// becomes 30. A missing key reads as 0 and gives 1.
			hardnessmod = PlayerPrefs.GetInt("hardness")+1;
			if(!amountoverride) {
				ChunksToMake *=  hardnessmod;
				Debug.Log("chunkamount:"+ ChunksToMake+" hardness:"+hardnessmod);
			}
		}
	}
	public virtual float randOrd (  ) {
		// Random.value rounds to 0 or 1, so this returns -0.5 or 0.5.
		return Mathf.Round( Random.value) - 0.5f;
	}
	public virtual IEnumerator StartLoading ()
	{
		yield return null;
		Debug.Log("StartLoading!");
		Array newarr = new Array(Chunks);
		Array Narr = new Array(NChunks);
		Array Harr = new Array(HChunks);
		Array Iarr = new Array(IChunks);
		DirectoryInfo info = new DirectoryInfo(levelname);
		if (info.Exists)
		{
			FileInfo[] fileInfo = info.GetFiles("*.tpn");
			foreach (FileInfo file in fileInfo)
			{
				GameObject ngo = Load(file.FullName);
				ngo.SetActiveRecursively(false);
				ngo.AddComponent( typeof( OnChunkLoad ));
				
				// int.Parse throws on a non-numeric name. With hardnessmod 3, chunks named 1 to 3
				// are kept.
				if(int.Parse(ngo.name) <= hardnessmod)//Difficulty 
					newarr.Add(ngo);
			}
		}
		if(PlayerPrefs.GetInt("gentype",0) == 0 && !enoverride) {
			newarr = Shuffle(newarr);
		}
		Chunks = (GameObject[])newarr.ToBuiltin(typeof(GameObject));
		
		yield return null;
		StartChunk.SetActiveRecursively(true);
	}
	
	// Update is called once per frame
	public virtual void Update () {
	
	}
	public virtual Array Shuffle (Array A  )
	{
		object tmp = null;
		// Each slot is swapped with a random slot anywhere in the array, which can be itself. The
		// array is changed in place.
		for(int n = 0;n < A.length; n++)
		{
			tmp = A[n];
			int rand = Random.Range(0, A.length);
			A[n] = A[rand];
			A[rand] = tmp;
		}
		
		return A;
	}
	int allindex;
	public virtual void MakeAnother (  )
	{
		if(Network.isServer) {
			if(PlayerPrefs.GetInt("gentype",0) == 0 && !enoverride) {
				// Once every chunk has been used, the index wraps and the order is reshuffled.
				if(allindex == Chunks.Length) {
					allindex = 0;
					Array newarr = new Array(Chunks);
					newarr = Shuffle(newarr);
					Chunks = (GameObject[])newarr.ToBuiltin(typeof(GameObject));
				}
				// Only NewChunkReg raises ChunksMade, so chunks keep being placed until it has
				// been called ChunksToMake times.
				if(ChunksMade < ChunksToMake)
				{
					GameObject gameobject = Chunks[allindex];
					
					GameObject newChunk = (GameObject) Instantiate( gameobject, lastpos, transform.rotation );
					newChunk.SetActiveRecursively( true );
					allindex++;
				} else if (!Ended)
				{
					EndChunk.transform.position = lastpos;
					EndChunk.SetActiveRecursively(true);
					Ended = true;
				}
			} else {
				// In this mode each chunk is placed once, in order, with no quota.
				if(allindex < Chunks.Length)
				{
					GameObject gameobject = Chunks[allindex];
					
					GameObject newChunk = (GameObject) Instantiate( gameobject, lastpos, transform.rotation );
					newChunk.SetActiveRecursively( true );
					allindex++;
				} else if (!Ended)
				{
					EndChunk.transform.position = lastpos;
					EndChunk.SetActiveRecursively(true);
					Ended = true;
				}
				
			}
			if(CheckPoints != null) {
				checkcount++;
				// checkcount reaches 6 on every sixth call, which spawns a checkpoint one unit
				// above lastpos at a z of 2.
				if(checkcount > 5) {
					Debug.Log("Made A Check Point");
					Vector3 vector = lastpos;
					vector.y += 1;
					vector.z = 2;
					Instantiate( CheckPoints, vector, transform.rotation );
					checkcount = 0;
				}
			}
		}
	}
	int checkcount;
	public int ChunksToMake = 10;
	int ChunksMade;
	public virtual int NewChunkReg (  ) {
		ChunksMade ++;
		return ChunksMade;
	}
	public virtual GameObject GetMeSomething (  )
	{
		GameObject gameobject = null;
		gameobject = Chunks[Random.Range(0,Chunks.Length)];
		return gameobject;
	}
	
}
