/*
 * Carries a partial UI component state as JSON through Newtonsoft.Json. Because every
 * ComponentesVisiveis property is nullable and skips nulls, a caller sets only the attributes it
 * wants to change, and only those reach the output. List items travel as ItemComponentesVisiveis
 * entries in Itens.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Geral;

public class ComponentesVisiveis
{
    /// <summary>
    /// With NullValueHandling.Ignore, a null value is left out when serialising and a JSON null is
    /// skipped when reading, so an unset property keeps its current value.
    /// </summary>
    [JsonProperty("HideTabs", NullValueHandling = NullValueHandling.Ignore)]
    public bool? HideTabs { get; set; }

    [JsonProperty("Visible", NullValueHandling = NullValueHandling.Ignore)]
    public bool? Visible { get; set; }

    [JsonProperty("ActivePageIndex", NullValueHandling = NullValueHandling.Ignore)]
    public int? ActivePageIndex { get; set; }

    [JsonProperty("Caption", NullValueHandling = NullValueHandling.Ignore)]
    public string? Caption { get; set; }

    [JsonProperty("ItemIndex", NullValueHandling = NullValueHandling.Ignore)]
    public int? ItemIndex { get; set; }

    /// <summary>
    /// Item list for list-like components, paired with ItemIndex as the selected position.
    /// </summary>
    [JsonProperty("Itens", NullValueHandling = NullValueHandling.Ignore)]
    public List<ItemComponentesVisiveis>? Itens { get; set; }

    [JsonProperty("Enabled", NullValueHandling = NullValueHandling.Ignore)]
    public bool? Enabled { get; set; }

    [JsonProperty("ReadOnly", NullValueHandling = NullValueHandling.Ignore)]
    public bool? ReadOnly { get; set; }

    [JsonProperty("Checked", NullValueHandling = NullValueHandling.Ignore)]
    public bool? Checked { get; set; }

    [JsonProperty("Text", NullValueHandling = NullValueHandling.Ignore)]
    public string? Text { get; set; }

    [JsonProperty("Top", NullValueHandling = NullValueHandling.Ignore)]
    public int? Top { get; set; }

    [JsonProperty("TabVisible", NullValueHandling = NullValueHandling.Ignore)]
    public bool? TabVisible { get; set; }

    [JsonProperty("Date", NullValueHandling = NullValueHandling.Ignore)]
    public DateTime? Date { get; set; }

    /// <summary>
    /// Typed as object, so Newtonsoft yields a primitive or a JToken for whatever JSON shape
    /// arrives.
    /// </summary>
    [JsonProperty("KeyValue", NullValueHandling = NullValueHandling.Ignore)]
    public object? KeyValue { get; set; }

    [JsonProperty("Required", NullValueHandling = NullValueHandling.Ignore)]
    public bool? Required { get; set; }

    [JsonProperty("ToolTip", NullValueHandling = NullValueHandling.Ignore)]
    public string? ToolTip { get; set; }
}

/// <summary>
/// Item properties carry no JsonProperty settings, so their nulls are written out.
/// </summary>
public class ItemComponentesVisiveis
{
    public int Index { get; set; }

    public string? Codigo { get; set; }

    public string? Descricao { get; set; }

    /// <summary>
    /// Derives Codigo from the index text, e.g. Index 3 gives Codigo "3".
    /// </summary>
    public ItemComponentesVisiveis(int Index, string Descricao)
    {
        this.Index = Index;
        Codigo = Index.ToString();
        this.Descricao = Descricao;
    }

    /// <summary>
    /// Takes Codigo as given, so it may differ from Index or be null.
    /// </summary>
    public ItemComponentesVisiveis(int Index, string? Codigo, string? Descricao)
    {
        this.Index = Index;
        this.Codigo = Codigo;
        this.Descricao = Descricao;
    }
}
