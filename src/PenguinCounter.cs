/*
 * Keeps a penguin count that persists across scenes and changes through the PenguinPlus and
 * PenguinMinus messages. The count is drawn with an icon near the top-right corner.
 */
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
        GUILayout.BeginArea(new Rect(Screen.width - 100, 10, 400, 60));
        GUILayout.BeginHorizontal();
        GUILayout.Label(this.Penguins.ToString());
        GUILayout.Label(new GUIContent(this.PenguinIcon));
        GUILayout.EndHorizontal();
        GUILayout.EndArea();
    }
}
