//	ゲーム全体の調整値
public class GameDataParams
{
    /// <summary>
    /// As a const, this value is compiled into each place that uses it.
    /// </summary>
    public const float BGM_VOLUME = 0.5f;
}
