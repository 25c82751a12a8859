namespace RenneVik;

/// <inheritdoc />
[Serializable]
public class Search : IEntity
{
    /// <summary>
    /// 搜索的字段名称集合
    /// </summary>
    public List<string> Fields { get; set; }

    /// <summary>
    /// 搜索关键字
    /// </summary>
    public string Keyword { get; set; }
}
