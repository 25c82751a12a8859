/*
 * Declares an entity that has a string location description; the generic form adds a location
 * value of the type the caller supplies.
 */
namespace RenneVik;


/// <summary>
/// 仓位描述 
/// </summary>
public interface ILocationDesc : IBaseId
{
    /// <summary>
    /// 仓位位置  
    /// </summary>
    [DisplayName("仓位数量信息")]
    [Display(Name = "仓位数量信息")]
    string LocationDesc { get; set; }
}

public interface ILocationDesc<TSetLocation> : ILocationDesc, IBaseId, IEntity
{
    TSetLocation LocationValue { get; set; }
}
