/*
 * Holds game-wide tuning values as constants and static fields on a MonoBehaviour that has no
 * methods, next to a serializable LevelState record. Grid positions come in two column sets on a
 * 0.8 pitch, where the tight set sits half a step right of the hard set, plus a row set on the
 * same pitch. Layer indices and store and social link strings are grouped with them.
 */
using UnityEngine;

public class Enums : MonoBehaviour
{
    public const string NOADS = "noads";

    /// <summary>
    /// Static rather than const, so it is shared and can be reassigned at runtime; the Vector2 and
    /// Vector3 fields below are mutable statics as well.
    /// </summary>
    public static int MAX_START_TIME = 60;
    #region 정적으로

    public const string IOS_leaderboard = "rainbow_score";
    public const float PLAYER_MISSILE_SPEED = 20f;
    
    public const float BUFF_BARBIGGERTIME = 3f;
    public const float BUFF_SHOOTTIME = 2f;

    public const int MinBallChecking = 20;
    public const float RotationSpeed = 40f;
    public const float BallSpeed = 15f;
    public const float GameOverCheckingLine = 3.2f;
    public const int MAX_BALL_COLOR_COUNT = 8;
    public static Vector2 PlayerDefaultPosition     = new Vector2(0f, 2.5f);
    public static Vector3 FlyingBallStartPosition   = new Vector3(0f, 3f, 0f);
    public const float ShootDelay                   = 0.1f;


    public const int DEFAULT_ATTACHBALL_COUNT       = 3;
    /// <summary>
    /// These equal X_LEVEL_1 and X_LEVEL_1_TIGHT, the leftmost column of each set.
    /// </summary>
    public const float MAX_LEFT_X_OFFSET            = -5.6f;
    public const float MAX_LEFT_X_OFFSET_ISTIGHT    = -5.2f;

    public const float YDOWN_Offset                 = 0.7f;
    /// <summary>
    /// XDOWN_Offset matches the 0.8 column pitch, and XOffset_Half is half of it, which is the
    /// shift between the hard and tight column sets.
    /// </summary>
    public const float XDOWN_Offset                 = 0.8f;
    public const float XOffset_Half                 = 0.4f;



    public const float MAX_BALLSPAWNPOS_Y = 18.5f;
    /// <summary>
    /// Matches the 15 hard-set columns, X_LEVEL_1 to X_LEVEL_15.
    /// </summary>
    public const int MAX_X_LINE = 15;

#endregion


    #region 레이어 
    /// <summary>
    /// These are layer indices stored as integers, unlike attachBallmask below, which is a bitmask
    /// with one bit set.
    /// </summary>
    public const int LAYER_FLYINGBALL       = 8;
    public const int LAYER_ATTACHEDBALL     = 9;
    public const int LAYER_CHECKINGPARTS    = 10;
    public const int LAYER_DROPINGBALL      = 11;
    public const int LAYER_GROUND           = 12;
    public const int LAYER_DOWNWALL         = 14;
    public const int LAYER_PLAYERPADDLE     = 15;
    /// <summary>
    /// The layer is looked up by name once, when the class's statics are initialised, and then
    /// shifted into a one-bit mask.
    /// </summary>
    public static LayerMask attachBallmask = 1 << LayerMask.NameToLayer("AttachedBall");
    public const int LAYER_PLAYERMISSILE    = 16;
    #endregion


    #region 위치 XLEVEL

    #region Hard_X
    /// <summary>
    /// X_LEVEL_n = -5.6 + 0.8 × (n - 1), so n = 8 gives 0, the centre column, and n = 15 gives 5.6.
    /// </summary>
    public const float X_LEVEL_1    =  -5.6f;
    public const float X_LEVEL_2    =  -4.8f;
    public const float X_LEVEL_3    =  -4f;
    public const float X_LEVEL_4    =  -3.2f;
    public const float X_LEVEL_5    =  -2.4f;
    public const float X_LEVEL_6    =  -1.6f;
    public const float X_LEVEL_7    =  -0.8f;
    public const float X_LEVEL_8    =   0f;
    public const float X_LEVEL_9    =   0.8f;
    public const float X_LEVEL_10   =   1.6f;
    public const float X_LEVEL_11   =   2.4f;
    public const float X_LEVEL_12   =   3.2f;
    public const float X_LEVEL_13   =   4f;
    public const float X_LEVEL_14   =   4.8f;
    public const float X_LEVEL_15   =   5.6f;
    #endregion

    #region Tight_X
    /// <summary>
    /// Each value is the hard value plus 0.4, which gives 14 columns lying between the hard ones,
    /// from -5.2 to 5.2.
    /// </summary>
    public const float X_LEVEL_1_TIGHT      =  -5.2f;
    public const float X_LEVEL_2_TIGHT      =  -4.4f;
    public const float X_LEVEL_3_TIGHT      =  -3.6f;
    public const float X_LEVEL_4_TIGHT      =  -2.8f;
    public const float X_LEVEL_5_TIGHT      =  -2f;
    public const float X_LEVEL_6_TIGHT      =  -1.2f;
    public const float X_LEVEL_7_TIGHT      =  -0.4f;
    public const float X_LEVEL_8_TIGHT      =  0.4f;
    public const float X_LEVEL_9_TIGHT      =  1.2f;
    public const float X_LEVEL_10_TIGHT     =   2f;
    public const float X_LEVEL_11_TIGHT     =  2.8f;
    public const float X_LEVEL_12_TIGHT     =  3.6f;
    public const float X_LEVEL_13_TIGHT     =  4.4f;
    public const float X_LEVEL_14_TIGHT     =  5.2f;
    #endregion

    #region Hard_Y

    /// <summary>
    /// These use the same values as the tight X set, -5.2 + 0.8 × (n - 1) for n from 1 to 14.
    /// </summary>
    public const float Y_LEVEL_1    =  -5.2f;
    public const float Y_LEVEL_2    =  -4.4f;
    public const float Y_LEVEL_3    =  -3.6f;
    public const float Y_LEVEL_4    =  -2.8f;
    public const float Y_LEVEL_5    =  -2f;
    public const float Y_LEVEL_6    =  -1.2f;
    public const float Y_LEVEL_7    =  -0.4f;
    public const float Y_LEVEL_8    =  0.4f;
    public const float Y_LEVEL_9    =  1.2f;
    public const float Y_LEVEL_10   =   2f;
    public const float Y_LEVEL_11   =  2.8f;
    public const float Y_LEVEL_12   =  3.6f;
    public const float Y_LEVEL_13   =  4.4f;
    public const float Y_LEVEL_14   =  5.2f;
    #endregion

    #endregion



    #region UI 관련

    public const string 
        FACEBOOK_LINK               = "https://social.studio.example/page",
        YOUTUBE_LINK                = "https://video.studio.example/channel",
        ANDROID_MOREGAMES_LINK      = "https://store.studio.example/android/developer",
        IOS_MOREGAMES_LINK          = "https://store.studio.example/ios/developer",

        ANDROID_LINK                = "https://store.studio.example/android/app",
        IOS_LINK                    = "https://store.studio.example/ios/app"
    ;
    #endregion
}

/// <summary>
/// Serializable so Unity can save it when it is used as a field on a component.
/// </summary>
[System.Serializable]
public class LevelState
{
    public Transform[]                currentLevelBalls;
    public float                            CurrentLevelSpawnTime;
}
