/*
 * Holds vehicle catalogue data read from an API, along with the results of its import.
 * FamiliaVeiculoRetorno wraps a reply whose response array becomes RennotiaFamiliaVeiculoModel
 * items. Each item maps JSON keys through System.Text.Json attributes and table columns through
 * Column. RennotiaItensVeiculoImportados gathers the imported lists and the generated file path
 * for each kind.
 */
using MelveLin.Utils;
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;
using System.Xml.Serialization;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class FamiliaVeiculoRetorno
    {
        /// <summary>
        /// These are System.Text.Json attributes, which Newtonsoft.Json ignores, so this reply must
        /// be read with System.Text.Json for the key names to apply.
        /// </summary>
        [JsonPropertyName("statusCode")]
        public string StatusCode { get; set; }

        [JsonPropertyName("processStatus")]
        public string Status { get; set; }

        [JsonPropertyName("response")]
        public List<RennotiaFamiliaVeiculoModel> FamiliaVeiculo { get; set; }
    }

    public class RennotiaFamiliaVeiculoModel
    {
        [JsonPropertyName("smModuleProductsAutomotiveFamiliesId")]
        [Column("ID_FAMILIA_SERIE")]
        public string IdFamiliaSerie { get; set; }

        /// <summary>
        /// Empresa, Revenda and DataImportacao have no JSON name. Under default System.Text.Json
        /// options, they match only a key spelled exactly like the property, and otherwise they
        /// stay 0 or null.
        /// </summary>
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Column("REVENDA")]
        public int Revenda { get; set; }

        [JsonPropertyName("statusCode")]
        [Column("SITUACAO")]
        public string Situacao { get; set; }

        [JsonPropertyName("smName")]
        [Column("FAMILIA_SERIE")]
        public string FamiliaSerie { get; set; }

        [JsonPropertyName("createdOn")]
        [Column("DATA_CRIACAO")]
        public DateTime? DataCriacao { get; set; }


        [Column("DATA_IMPORTACAO")]
        public DateTime? DataImportacao { get; set; }
    }

    public class RennotiaItensVeiculoImportados
    {
        public List<RennotiaFamiliaVeiculoModel>? FamiliasImportadas { get; set; }
        public List<RennotiaSerieVeiculoModel>? SeriesImportadas { get; set; }
        public List<RennotiaModeloVeiculoModel>? ModelosImportadas { get; set; }
        public List<RennotiaCorVeiculoModel>? CoresImportadas { get; set; }
        public string? FullPathArquivoGeradoFamilias { get; set; }
        public string? FullPathArquivoGeradoSeries { get; set; }
        public string? FullPathArquivoGeradoModelos { get; set; }
        public string? FullPathArquivoGeradoCores { get; set; }
    }
}
