using System.ComponentModel.DataAnnotations;
using RenneVik.Enums;

namespace RenneVik;




/// <summary>
/// 婚姻状况接口
/// </summary>
public interface IMaritalStatus : IEntity
{
    /// <summary>
    /// The value is the MaritalStatus enum from RenneVik.Enums.
    /// </summary>
    MaritalStatus MaritalStatus { get; set; }
}
