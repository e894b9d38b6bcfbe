/// <summary>
/// Numbers the states duck, jump, walk and idle from zero to three.
/// </summary>
[System.Serializable]
public enum Ani
{
    duck = 0,
    jump = 1,
    walk = 2,
    idle = 3
}
