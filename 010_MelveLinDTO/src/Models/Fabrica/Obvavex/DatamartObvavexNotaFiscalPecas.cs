/*
 * One parts line of an invoice: each serialized property has a JsonProperty key and, except
 * dealer_code, a ColumnBeltaro column name. The four JsonIgnore fields carry the same order, item,
 * counter and transaction values as ProcessoObvavexModelNotaFiscal without appearing in the JSON.
 * Invoice number, quantity and amounts are nullable.
 */
using System;
using MelveLin.Utils.CNPComponentes;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace MelveLin.DTO.Models.Fabrica.Obvavex;

public class DatamartObvavexNotaFiscalPecas
{
    [ColumnBeltaro("CL_ATUALIZACAO")]
    [JsonProperty("atualizacao")]
    public DateTime Atualizacao { get; set; }
    
    [JsonProperty("dealer_code")]
    public string DealerCode { get; set; }

    [JsonProperty("dealer_cnpj")]
    [ColumnBeltaro("CL_EMIT_CNPJ")]
    public string DealerCnpj { get; set; }
    
    [ColumnBeltaro("CL_CHASSI")]
    [JsonProperty("chassi")]
    public string Chassi { get; set; }
    
    [ColumnBeltaro("CL_NRO_NF")]
    [JsonProperty("nota_nu")]
    public int? NotaNu { get; set; }
    
    [ColumnBeltaro("CL_SERIE_NF")]
    [JsonProperty("nota_sr")]
    public string NotaSr { get; set; }
    
    [ColumnBeltaro("CL_PROD_SERV")]
    [JsonProperty("produto_id")]
    public string ProdutoId { get; set; }
    
    [ColumnBeltaro("CL_DESC_PROD_SERV")]
    [JsonProperty("produto_nm")]
    public string ProdutoNm { get; set; }
    
    /// <summary>
    /// quantidade is an int? tagged CL_QTD_TMO, the same column the services model tags on its
    /// double? tmo.
    /// </summary>
    [ColumnBeltaro("CL_QTD_TMO")]
    [JsonProperty("quantidade")]
    public int? Quantidade { get; set; }
    
    [ColumnBeltaro("CL_VAL_UNIT")]
    [JsonProperty("unitario")]
    public double? Unitario { get; set; }
    
    [ColumnBeltaro("CL_DESCONTO")]
    [JsonProperty("desconto")]
    public double? Desconto { get; set; }
    
    [ColumnBeltaro("CL_CUSTO")]
    [JsonProperty("custo")]
    public double? Custo { get; set; }
    
    [ColumnBeltaro("CL_ICMS")]
    [JsonProperty("tributos")]
    public double? Tributos { get; set; }

    /// <summary>
    /// JsonIgnore keeps these four fields out of both serialized and deserialized JSON; their types
    /// match the matching properties of ProcessoObvavexModelNotaFiscal.
    /// </summary>
    [JsonIgnore]
    public int? OrdemServico { get; set; }
    
    [JsonIgnore]
    public int? OrdemItem { get; set; }
    
    [JsonIgnore]
    public int? Contador { get; set; }
    
    [JsonIgnore]
    public string TipoTransacao { get; set; }
}
