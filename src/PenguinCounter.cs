using UnityEngine;

[System.Serializable]
public class PenguinCounter : MonoBehaviour
{
    public int Penguins;
    public GUISkin guiskin;
    public Texture PenguinIcon;
    void Start()
    {
        DontDestroyOnLoad(this.gameObject);
    }
    void PenguinPlus()
    {
        Debug.Log("P:"+Penguins);
        ++Penguins;
    }
    void PenguinMinus()
    {
        --Penguins;
    }
    void OnGUI()
    {
        GUI.skin = guiskin;
        GUILayout.BeginArea(new Rect((float)(Screen.width - 100), (float)10, (float)400, (float)60));
        GUILayout.BeginHorizontal(new GUILayoutOption[0]);
        GUILayout.Label(this.Penguins.ToString(), new GUILayoutOption[0]);
        GUILayout.Label(new GUIContent(this.PenguinIcon), new GUILayoutOption[0]);
        GUILayout.EndHorizontal();
        GUILayout.EndArea();
    }
}
