/*
 * When the owning player stands in the trigger and pushes into the pipe, the player gets DownPipe
 * and a PipeSender is spawned to carry them to endpipe. The pipe's inward direction is its up
 * vector with x and y negated.
 */
using UnityEngine;

[System.Serializable]
public class Pipe : MonoBehaviour
{
    private Vector3 dir;
    public GameObject endpipe;
    public GameObject pipelauncher;
    void HaveDir()
    {
		dir = transform.up.normalized;
		dir.x = -dir.x;
		dir.y = -dir.y;
    }
    void OnTriggerStay(Collider c)
    {
        // The isMine check means only the peer that owns the player starts pipe travel.
        if (c.tag == "Player" && endpipe != null && c.gameObject.networkView.isMine)
        {
            CharControler cg = (CharControler)c.gameObject.GetComponent(typeof(CharControler));
				bool found = false;
				dir = transform.up.normalized;
				dir.x = -dir.x;
				dir.y = -dir.y;
				// The vertical check runs only when the pipe has a y component.
				if(dir.y!=0){
					
					if(cg.LastInput.y>0.5f)
						cg.LastInput.y=1;
						
						if(cg.LastInput.y<-0.5f)
						cg.LastInput.y=-1;
						
					// The comparison uses exact equality, so only a pipe whose axis is exactly 1
					// or -1 can match. Example: an upright pipe gives dir.y -1, and any input y
					// below -0.5 snaps to -1 and matches.
					if(dir.y==cg.LastInput.y)
						found=true;
				}
				if(cg.LastInput.x>0.5f)
					cg.LastInput.x=1;
				if(cg.LastInput.x<-0.5f)
					cg.LastInput.x=-1;
				if(cg.LastInput.x!=0 && dir.x==cg.LastInput.x) found=true;
				
                if (!cg.inapipe)
                {
					if(found)
					{
						 c.gameObject.SendMessage("DownPipe");
                    GameObject l = (GameObject)Object.Instantiate(pipelauncher, transform.position, transform.rotation);
                    PipeSender ps = (PipeSender)l.GetComponent(typeof(PipeSender));
                    ps.Player = c.gameObject;
                    ps.EndPipe = endpipe;
                    ps.StartPipe = gameObject;
					ps.startdir=dir*2;
					Pipe p = (Pipe)endpipe.GetComponent("Pipe");
					p.HaveDir();
					// The end direction comes from endpipe's HaveDir and is doubled like startdir.
					ps.enddir = p.dir*2;
                    ps.UsePipe();
					}
                }
        }
    }
}
