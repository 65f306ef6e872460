/*
 * Maps a color lookup reply: System.Text.Json reads statusCode, processStatus and the response
 * array into CorVeiculoRetorno. Each array item becomes a RennotiaCorVeiculoModel, whose Column
 * attributes carry a table column name for each property.
 */
using MelveLin.Utils;
using System.Text.Json.Serialization;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class CorVeiculoRetorno
    {
        [JsonPropertyName("statusCode")]
        public string StatusCode { get; set; }

        [JsonPropertyName("processStatus")]
        public string Status { get; set; }

        [JsonPropertyName("response")]
        public List<RennotiaCorVeiculoModel> CorVeiculo { get; set; }

    }

    public class RennotiaCorVeiculoModel
    {
        [JsonPropertyName("smModuleProductsAutomotiveColorsId")]
        [Column("ID_COR_VEICULO")]
        public string IdCorVeiculo { get; set; }

        /// <summary>
        /// Empresa, Revenda and DataImportacao have no JSON name, so they bind only by property
        /// name; a reply that lacks them leaves 0, 0 and null.
        /// </summary>
        [Column("EMPRESA")] 
        public int Empresa { get; set; }

        [Column("REVENDA")]
        public int Revenda { get; set; }

        /// <summary>
        /// The item-level statusCode lands in Situacao, apart from the envelope's own StatusCode.
        /// </summary>
        [JsonPropertyName("statusCode")]
        [Column("SITUACAO")]
        public string Situacao { get; set; }

        [JsonPropertyName("smName")]
        [Column("NOME_COR")]
        public string NomeCor { get; set; }
        [JsonPropertyName("smColorNumber")]
        [Column("CODIGO_COR")]
        public long? CodigoCor { get; set; }

        [JsonPropertyName("createdOn")]
        [Column("DATA_CRIACAO")]
        public DateTime? DataCriacao { get; set; }



        [Column("DATA_IMPORTACAO")]

        public DateTime? DataImportacao { get; set; }
    }
}
