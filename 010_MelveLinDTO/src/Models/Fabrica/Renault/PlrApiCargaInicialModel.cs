/*
 * Defines the initial load. A base request holds the filter fields that every load request in this
 * namespace inherits, and the initial-load request adds a demand reference year to it. A flat
 * per-SKU row holds twelve monthly quantities. An outgoing record regroups that product data so
 * the months sit in a list of per-year entries. A reply type reads the status, count and message
 * that a load call returns.
 */
using System;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Fabrica.Renault
{
    /// <summary>
    /// Filter fields shared by the analysis, initial, invoice, service-order and vehicle load
    /// requests, which all derive from it; the two selection fields are free-form strings.
    /// </summary>
    public class PlrApiCargaRequestModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string EmpresaRevendaSelecionados { get; set; }
        public string GrupoPecasSelecionados { get; set; }
        public int CodFornecedor { get; set; }
        public string NomeFornecedor { get; set; }
    }

    /// <summary>
    /// Demand reference year; 0 when unset, since the field is not nullable.
    /// </summary>
    public class PlrApiCargaInicialRequest : PlrApiCargaRequestModel
    {
        public int AnoReferenciaDemanda { get; set; }
    }

    /// <summary>
    /// One flat row per SKU with Empresa and Revenda, dealer, branch and manufacturer ids, product
    /// and line descriptions, and one quantity field for each month from January to December.
    /// </summary>
    public class PlrApiCargaInicialModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int ConcessionariaId { get; set; }
        public int FilialId { get; set; }
        public int FabricanteId { get; set; }
        public string DescricaoFabricante { get; set; }
        public string Sku { get; set; }
        public string DescricaoProduto { get; set; }
        public string DescricaoLinha { get; set; }
        public string AbreviacaoLinha { get; set; }
        public string DescricaoSubLinha { get; set; }
        public int QtdeJaneiro { get; set; }
        public int QtdeFevereiro { get; set; }
        public int QtdeMarco { get; set; }
        public int QtdeAbril { get; set; }
        public int QtdeMaio { get; set; }
        public int QtdeJunho { get; set; }
        public int QtdeJulho { get; set; }
        public int QtdeAgosto { get; set; }
        public int QtdeSetembro { get; set; }
        public int QtdeOutubro { get; set; }
        public int QtdeNovembro { get; set; }
        public int QtdeDezembro { get; set; }
    }

    /// <summary>
    /// Outgoing product record without Empresa and Revenda, where the monthly quantities sit in a
    /// list of per-year entries rather than in flat fields.
    /// </summary>
    public class PlrApiCargaInicialEnvio
    {
        public string Id { get; set; }
        public int ConcessionariaId { get; set; }
        public int FilialId { get; set; }
        public int FabricanteId { get; set; }
        public string DescricaoFabricante { get; set; }
        public string Sku { get; set; }
        public string DescricaoProduto { get; set; }
        public string DescricaoLinha { get; set; }
        public string AbreviacaoLinha { get; set; }
        public string DescricaoSubLinha { get; set; }
        /// <summary>
        /// Null until assigned; each entry carries a year with its own twelve months, so one record
        /// can hold several years.
        /// </summary>
        public List<PlrApiCargaInicialEnvioAnos> Anos { get; set; }
    }

    public class PlrApiCargaInicialEnvioAnos
    {
        /// <summary>
        /// Written under the key ano; being an int, it is always present in the JSON.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "ano", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int Ano { get; set; }
        public int QtdeJaneiro { get; set; }
        public int QtdeFevereiro { get; set; }
        public int QtdeMarco { get; set; }
        public int QtdeAbril { get; set; }
        public int QtdeMaio { get; set; }
        public int QtdeJunho { get; set; }
        public int QtdeJulho { get; set; }
        public int QtdeAgosto { get; set; }
        public int QtdeSetembro { get; set; }
        public int QtdeOutubro { get; set; }
        public int QtdeNovembro { get; set; }
        public int QtdeDezembro { get; set; }
    }

    /// <summary>
    /// Reply to a load call: Quantidade, Mensagem and Message are bound to lowercase keys, while
    /// Status and Index keep their C# names, which Json.NET matches case-insensitively when
    /// reading.
    /// </summary>
    public class PlrApiCargaRetorno
    {
        public string Status { get; set; }
        [Newtonsoft.Json.JsonProperty(PropertyName = "quantidade", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int Quantidade { get; set; }
        [Newtonsoft.Json.JsonProperty(PropertyName = "mensagem", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Mensagem { get; set; }

        public string Index { get; set; }

        [Newtonsoft.Json.JsonProperty(PropertyName = "message", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Message { get; set; }
    }
}
