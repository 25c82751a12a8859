/*
 * Describes one foreign-key constraint from a column to a column of another table, with update and
 * delete rules and two flags. Identity rests on ToString, which joins the four table and column
 * names. Equality, hashing and ordering all compare that text case-insensitively, so the rules,
 * flags and constraint name never affect whether two instances match. The class also implements
 * IEqualityComparer and IComparer for its own type, so an instance can serve as the comparer for a
 * sort or a hash-based collection.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;
using RenneVik.Enums;

namespace RenneVik;

/// <summary>
/// 表示数据库中表外键约束的实体类。
/// </summary>
[Serializable]
public class TableForeignKey : IEntity, IEquatable<TableForeignKey>, IComparable<TableForeignKey>, IEqualityComparer<TableForeignKey>, IComparer<TableForeignKey>
{
    /// <summary>
    /// 约束名称（如：FK_TB_Orders_CustomerId）
    /// </summary>
    private string _constraintName = string.Empty;

    /// <summary>
    /// Defaults point at the foreign table's Id column, use NoAction for both rules and turn both
    /// flags on; the other three names stay null until set.
    /// </summary>
    public TableForeignKey()
    {
        ForeignColumnName = "Id";
        UpdateRule = ForeignKeyRule.NoAction;
        DeleteRule = ForeignKeyRule.NoAction;
        IsCheck = true;
        IsReplication = true;
    }
    /// <summary>
    /// 表名（如：TB_Orders）
    /// </summary>
    [DisplayName("表名")]
    [Display(Name = "表名", Order = 10)]
    public string TableName { get; set; }

    /// <summary>
    /// 列名（如：CustomerId）
    /// </summary>
    [DisplayName("列名")]
    [Display(Name = "列名", Order = 20)]
    public string ColumnName { get; set; }

    /// <summary>
    /// 外部表名（如：TB_Customers）
    /// </summary>
    [DisplayName("外部表名")]
    [Display(Name = "外部表名", Order = 30)]
    public string ForeignTableName { get; set; }

    /// <summary>
    /// 外部列名（如：Id）
    /// </summary>
    [DisplayName("外部列名")]
    [Display(Name = "外部列名", Order = 40)]
    public string ForeignColumnName { get; set; }

    /// <summary>
    /// 更新规则（如：NO ACTION，CASCADE）
    /// </summary>
    [DisplayName("更新规则")]
    [Display(Name = "更新规则", Order = 50)]
    public ForeignKeyRule UpdateRule { get; set; }

    /// <summary>
    /// 删除规则（如：NO ACTION，CASCADE）
    /// </summary>
    [DisplayName("删除规则")]
    [Display(Name = "删除规则", Order = 60)]
    public ForeignKeyRule DeleteRule { get; set; }

    /// <summary>
    /// 是否强制外键约束（默认为 true）
    /// </summary>
    [DisplayName("是否强制外键约束")]
    [Display(Name = "是否强制外键约束", Order = 70)]
    public bool IsCheck { get; set; }

    /// <summary>
    /// 是否强制用于复制（通常为 true）
    /// </summary>
    [DisplayName("是否强制用于复制")]
    [Display(Name = "是否强制用于复制", Order = 80)]
    public bool IsReplication { get; set; }

    /// <summary>
    /// 约束名称（如：FK_TB_Orders_CustomerId），首次读取时生成
    /// </summary>
    [DisplayName("约束名称")]
    [Display(Name = "约束名称", Order = 90)]
    public string ConstraintName
    {
        get
        {
            if (string.IsNullOrWhiteSpace(_constraintName))
            {
                // Example: TB_Orders, CustomerId and TB_Customers with foreign column Id give
                // FK_TB_ORDERS_CUSTOMERID_TB_CUSTOMERS; with foreign column Code, the next line
                // gives FK_TB_ORDERS_CUSTOMERID_TB_CUSTOMERS_CODE. There is no setter, so the
                // names as they stand at the first read are kept even if they change later.
                _constraintName = $"FK_{TableName}_{ColumnName}_{ForeignTableName}".ToUpper();
                // The check ignores case, so "ID" or "id" also leave the column out.
                if (!string.Equals(ForeignColumnName, "Id", StringComparison.OrdinalIgnoreCase)) _constraintName = $"FK_{TableName}_{ColumnName}_{ForeignTableName}_{ForeignColumnName}".ToUpper();
            }
            return _constraintName;
        }
    }

    /// <summary>
    /// 比较两个表外键实体的顺序。
    /// </summary>
    public int Compare(TableForeignKey x, TableForeignKey y)
    {
        // string.Compare orders null before any string, so a null argument sorts first and two
        // nulls compare as equal.
        return string.Compare(x?.ToString(), y?.ToString(), StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// 表外键实体之间的比较方法。
    /// </summary>
    public int CompareTo(TableForeignKey other)
    {
        return string.Compare(ToString(), other?.ToString(), StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// 判断两个表外键实体是否相等。
    /// </summary>
    public bool Equals(TableForeignKey other)
    {
        return string.Equals(ToString(), other?.ToString(), StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// 判断两个表外键实体是否相等。
    /// </summary>
    public bool Equals(TableForeignKey x, TableForeignKey y)
    {
        return string.Equals(x?.ToString(), y?.ToString(), StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// 计算表外键实体的hash code。
    /// </summary>
    public int GetHashCode([DisallowNull] TableForeignKey obj)
    {
        return StringComparer.OrdinalIgnoreCase.GetHashCode(obj.ToString());
    }

    /// <summary>
    /// 计算当前表外键实体的hash code。
    /// </summary>
    public override int GetHashCode()
    {
        // The hash comes from the settable names, so changing them while the instance is a key in
        // a HashSet or Dictionary makes it unfindable.
        return StringComparer.OrdinalIgnoreCase.GetHashCode(ToString());
    }

    /// <summary>
    /// 判断当前表外键实体是否与另一个对象相等。
    /// </summary>
    public override bool Equals(object obj)
    {
        return obj is TableForeignKey model && Equals(model);
    }

    /// <summary>
    /// 转换为字符串：TableName + 分隔符 + ColumnName + 分隔符 + ForeignTableName + 分隔符 + ForeignColumnName
    /// </summary>
    /// <returns></returns>
    public override string ToString()
    {
        // Example: TB_Orders,CustomerId,TB_Customers,Id; a null name becomes empty text between
        // the commas.
        return string.Concat(TableName, ",", ColumnName, ",", ForeignTableName, ",", ForeignColumnName);
    }
}
