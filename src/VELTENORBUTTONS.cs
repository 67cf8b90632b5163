/// <summary>
/// Button values 0 to 7 with no gaps, with NONE set to 5 between CTA-adjacent BOULDER 4 and ICARUS
/// 6.
/// </summary>
public enum VELTENORBUTTONS
{
    NONE = 5,
    BOUNCY = 0,
    TENNIS = 1,
    FISHY = 2,
    CTA = 3,
    BOULDER = 4,
    ICARUS = 6,
    ICY = 7
}
