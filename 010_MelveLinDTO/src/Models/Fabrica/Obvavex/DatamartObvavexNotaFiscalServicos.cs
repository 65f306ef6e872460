/*
 * One service line of an invoice, mirroring the parts model key for key except servico_id,
 * servico_nm and tmo. Serialized properties pair a JsonProperty key with a ColumnBeltaro name,
 * except dealer_code, and the four JsonIgnore fields keep the order, item, counter and transaction
 * values out of the JSON.
 */
using System;
using MelveLin.Utils.CNPComponentes;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace MelveLin.DTO.Models.Fabrica.Obvavex;

public class DatamartObvavexNotaFiscalServicos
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
    
    /// <summary>
    /// servico_id and servico_nm use the CL_PROD_SERV and CL_DESC_PROD_SERV columns that the parts
    /// model exposes as produto_id and produto_nm.
    /// </summary>
    [ColumnBeltaro("CL_PROD_SERV")]
    [JsonProperty("servico_id")]
    public string ServicoId { get; set; }
    
    [ColumnBeltaro("CL_DESC_PROD_SERV")]
    [JsonProperty("servico_nm")]
    public string ServicoNm { get; set; }
    
    /// <summary>
    /// tmo is a double? here, so a value such as 1.5 keeps its fraction, unlike the int? quantidade
    /// of the parts model on the same column.
    /// </summary>
    [ColumnBeltaro("CL_QTD_TMO")]
    [JsonProperty("tmo")]
    public double? Tmo { get; set; }
    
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
    
    [JsonIgnore]
    public int? OrdemServico { get; set; }
    
    [JsonIgnore]
    public int? OrdemItem { get; set; }
    
    [JsonIgnore]
    public int? Contador { get; set; }
    
    [JsonIgnore]
    public string TipoTransacao { get; set; }
}
