/// <summary>
/// 排名结果数据结构
/// </summary>
public class RankResult
{
    /// <summary>
    /// 学号
    /// </summary>
    public int stuId;
    /// <summary>
    /// 排名
    /// </summary>
    public int rank = -1;
}
