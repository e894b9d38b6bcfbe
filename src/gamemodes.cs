/// <summary>
/// Game mode values; coop, the only member, is also the default.
/// </summary>
[System.Serializable]
public enum gamemodes
{
    coop
}
