/// <summary>
/// Four setup values; One, the first, is the enum's default value.
/// </summary>
[System.Serializable]
public enum gmetype
{
    One,
    Split,
    Host,
    Client
}
