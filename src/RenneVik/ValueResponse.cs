/*
 * Carries one typed result in Value, alongside whatever the BaseResponse base type holds.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace RenneVik;
[Serializable]
public class ValueResponse<TValue> : BaseResponse
{
    /// <summary>
    /// 响应携带的核心返回值（泛型类型）
    /// </summary>
    [DisplayName("返回值")]
    [Display(Name = "返回值", Description = "响应携带的核心数据值")]
    public TValue Value { get; set; }
    public ValueResponse() : base() { }
}
