/// <summary>
/// Gives each power an explicit integer value; the numbering jumps from five to nine.
/// </summary>
[System.Serializable]
public enum Power
{
    small = 0,
    big = 1,
    zilla = 2,
    fox = 3,
    neko = 4,
    bomber = 5,
    mega = 9,
    blue = 10,
    cowboy = 11,
    leaf = 12,
    chicken = 13
}
