/*
 * Prepares each scene. Awake makes sure a GameInfo exists, switches it to Joust when this launcher
 * asks for it, and removes PenguinCounter outside the levels boss5 and 5. Start waits for a main
 * camera, then applies this scene's background colour and field of view to every MainCamera.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class GameLauncher : MonoBehaviour
{
    public GameObject gameinfo;

    public Color BackgroundColor;

    public float camerafov;

    public bool Joust;

    public GameLauncher()
    {
        BackgroundColor = Color.blue;
        camerafov = 1;
    }

    public virtual void Awake()
    {
        GameObject gg = GameObject.FindWithTag("GameInfo");
        if (gg == null)
        {
            Debug.Log("Making GameInfo");
            gg = (GameObject) Instantiate(gameinfo, transform.position, transform.rotation);
        }

        // In Joust, cloned cameras are deactivated before Destroy so that Find stops returning
        // them, and every existing player gets the neko power.
        if (Joust)
        {
            GameInfo gi = (GameInfo) gg.GetComponent(typeof(GameInfo));
            gi.Joust = true;
            while (GameObject.Find("Camera(Clone)") != null)
            {
                Debug.Log("OK");
                var c = GameObject.Find("Camera(Clone)");
                c.active = false;
                Destroy(c);
            }

            GameObject[] players = GameObject.FindGameObjectsWithTag("Player");
            for (int i = 0, p = players.Length; i < p; ++i)
            {
                players[i].SendMessage("SetPower", (int)Power.neko, SendMessageOptions.DontRequireReceiver);
            }
        }

        if (Application.loadedLevelName != "boss5" && Application.loadedLevelName != "5" &&
            GameObject.Find("PenguinCounter") != null)
        {
            Destroy(GameObject.Find("PenguinCounter"));
        }
    }

    public virtual IEnumerator Start()
    {
        // Waits one frame at a time until a camera tagged MainCamera exists.
        while (Camera.main == null)
        {
            yield return null;
        }

        GameObject[] m = GameObject.FindGameObjectsWithTag("MainCamera");
        for (int i = 0; i < m.Length; ++i)
        {
            m[i].camera.backgroundColor = BackgroundColor;
            // Each camera must have a child named cntr with a TextMesh, whose text is cleared
            // here.
            var counter = (TextMesh) m[i].transform.FindChild("cntr").gameObject.GetComponent(
                typeof(TextMesh));
            counter.text = string.Empty;
            m[i].camera.fieldOfView = camerafov;
        }
    }

    public virtual void Main()
    {
    }
}
