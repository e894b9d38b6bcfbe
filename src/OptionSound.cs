/*
 * Smashing or tapping the brick flips a 0/1 PlayerPrefs option and updates the label. The new
 * value is then sent to the object named after the option, as a message of that name.
 */
using UnityEngine;

[System.Serializable]
public class OptionSound : MonoBehaviour
{
    public TextMesh txt;
    public string Option;
    public string ontxt;
    public string offtxt;
    void BrickSmash()
    {
        Debug.Log("Hey");
        // A missing key reads as 0, so the first toggle turns the option on.
        int op = PlayerPrefs.GetInt(Option);
        if (op == 0)
        {
            op = 1;
            PlayerPrefs.SetInt(Option, 1);
            txt.text = ontxt;
        }
        else
        {
            op = 0;
            PlayerPrefs.SetInt(Option, 0);
            txt.text = offtxt;
        }
        GameObject.Find(Option).SendMessage(Option, op, SendMessageOptions.DontRequireReceiver);
    }
    void BrickTap()
    {
        this.BrickSmash();
    }
}
