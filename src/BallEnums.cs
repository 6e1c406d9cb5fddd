/// <summary>
/// Ball kinds, with RAINBOW as zero and three item kinds last, and a ball's states.
/// </summary>
public enum BallType
{
    RAINBOW = 0,
    TYPE_1,
    TYPE_2,
    TYPE_3,
    TYPE_4,
    TYPE_5,
    TYPE_6,
    TYPE_7,
    ITEM_BAR_GROW, // ball 자체
    ITEM_CUTTER,
    ITEM_RANDOMSHOOT,
}

public enum BallState
{
    ATTACHING = 0, 
    DROPING,
    FLYING,
}
