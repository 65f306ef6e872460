/*
 * Attribute for properties that carries a description, a table column name and an updatable flag,
 * and can be repeated on one property.
 */
using System;

namespace MelveLin.Utils.Attributes;

[AttributeUsage(
    AttributeTargets.Property,
    Inherited = true,
    AllowMultiple = true)]

public class ImportacaoGenericaAttribute : Attribute
{
    public ImportacaoGenericaAttribute(string descricao, string colunaTabela, bool atualizavel)
    {
        Descricao = descricao;
        ColunaTabela = colunaTabela;
        Atualizavel = atualizavel;
    }

    /// <summary>
    /// Fixed by the constructor, while the column and flag stay settable afterwards.
    /// </summary>
    public string Descricao { get; }
    public string ColunaTabela { get; set; }
    public bool Atualizavel { get; set; }
}
