/// <summary>
/// Shared constants: a speed coefficient, an upgrade coefficient and maximum upgrade count, the
/// identifier strings of four leaderboards, and the store page address used for rating.
/// </summary>
public class Common
{
    public const float cCoeficienteVelocidad = 2f;
    public const float cCoeficienteUpgrade = 0.05f;
    public const int cMaxUpgrade = 3;

    public const string IDLeaderBoardDistance = "LEADERBOARD_ID_DISTANCE";
    public const string IDLeaderBoardScore = "LEADERBOARD_ID_SCORE";
    public const string IDLeaderBoardMaxHighSpeedTime = "LEADERBOARD_ID_MAX_HIGH_SPEED_TIME";
    public const string IDLeaderBoardOppositeDistance = "LEADERBOARD_ID_OPPOSITE_DISTANCE";

    public const string urlRate = "https://play.google.com/store/apps/details?id=com.solvedex.racethetraffic";
}
