/*
 * Plain serializable record for one chat line, holding its sender, its text and whether it was
 * sent by the local side (true by default).
 */
using UnityEngine;
[System.Serializable]
public class ChatEntry  {
  public string sender;
  public string text;
  public bool mine;

  public ChatEntry() {
    sender = string.Empty;
    text = string.Empty;
    mine = true;
  }
}
