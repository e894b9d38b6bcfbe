/*
 * On the server, reports this chunk's position to the Generator's LevelGen, names the parent
 * "chunk" plus the returned number, and asks for the next chunk.
 */
using UnityEngine;

[System.Serializable]
public class OnChunkLoaded : MonoBehaviour
{
    void  Start (){
	
		if (Network.isServer){
		GameObject Gene = GameObject.Find("Generator");
		LevelGen L = (LevelGen)Gene.GetComponent("LevelGen");
		L.setlastpos(transform.position);
		int x = L.NewChunkReg();
		transform.parent.name="chunk" + x;
		L.MakeAnother();
		}
    
	}
}
