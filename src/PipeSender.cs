/*
 * Moves Player through a pipe in two timed phases: UsePipe places it one startdir behind StartPipe
 * and drifts it along startdir, then it jumps to EndPipe and drifts back along enddir, after which
 * it gets OutofPipe and this object is destroyed.
 */
using UnityEngine;

[System.Serializable]
public class PipeSender : MonoBehaviour 
{
	public Vector3 startdir;
	public Vector3 enddir;
	public GameObject StartPipe;
	public GameObject EndPipe;
	public AudioClip pipedown;
	public AudioClip pipeout;
	private bool UsingPipe = false;
	private bool Spitting=false;
	public GameObject Player;
	private float suck=0;
	public void UsePipe() 
	{
		AudioSource.PlayClipAtPoint(pipedown,transform.position);
		UsingPipe=true;
		Player.transform.position=StartPipe.transform.position-startdir;
	}
	void Update() 
	{
		if (UsingPipe)
		{
			suck+=Time.deltaTime;
			Player.transform.position+=startdir*Time.deltaTime;
			if (suck>1)
			{
				// Resetting the shared timer lets the spit phase time its own second, and the
				// Spitting block below runs in this same frame.
				suck=0;
				UsingPipe=false;
				Spitting=true;
				Player.transform.position=EndPipe.transform.position;
				AudioSource.PlayClipAtPoint(pipeout,transform.position);
			}
		}
		if (Spitting)
		{
			suck+=Time.deltaTime;
			Player.transform.position-=enddir*Time.deltaTime;
			if (suck>1)
			{
				Spitting=false;
				Player.SendMessage("OutofPipe");
				Destroy(this.gameObject);
			}
		}
	}
}
