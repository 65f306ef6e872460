/*
 * Shapes the response of a vehicle-exchange listing query by extending the base company and plate
 * fields. Most added fields are code columns mapped through Column attributes, while descriptive
 * fields have no column mapping. Most values are nullable, so an absent column leaves null rather
 * than a default. A second small class carries one optional item with its numeric id, code and
 * description.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo
{
    /// <summary>
    /// Model de response para endpoint Veiculo/Bolsa/Consultar
    /// Referência: https://learn.microsoft.com/en-us/dotnet/framework/data/adonet/data-type-mappings-in-ado-net
    /// </summary>
    public class ConsultaBolsaVeiculosResponse : VeiBolsaVeiculoBaseModel
    {
        /// <summary>
        /// Maps the MODELO column under a name ending in Codigo, and the paired ModeloDescricao has
        /// no Column attribute.
        /// </summary>
        [MaxLength(20)]
        [Column("MODELO")]
        public string ModeloCodigo { get; set; }

        public string ModeloDescricao { get; set; }

        [MaxLength(10)]
        [Column("COR")]
        public string CorCodigo { get; set; }

        [Column("COMBUSTIVEL")]
        public char? CombustivelCodigo { get; set; }

        [Column("ANO_MODELO")]
        public int? AnoModelo { get; set; }

        [Column("ANO_FABRICACAO")]
        public int? AnoFabricacao { get; set; }

        [Column("VAL_PRETENDIDO")]
        public decimal? ValPretendido { get; set; }

        [Column("SITUACAO")]
        public string SituacaoCodigo { get; set; }

        [Column("PROPRIETARIO")]
        public int? Proprietario { get; set; }

        public string ProprietarioDescricao { get; set; }

        [Column("DTA_BOLSA")]
        public DateTime? DtaBolsa { get; set; }

        [MaxLength(50)]
        [Column("DES_VEICULO")]
        public string DesVeiculo { get; set; }

        [Column("DTA_AQUISICAO")]
        public DateTime? DtaAquisicao { get; set; }

        [Column("KILOMETRAGEM")]
        public int? Kilometragem { get; set; }

        /// <summary>
        /// Kept as a string here, while BolsaVeiculoBaseModel types the same column as char?.
        /// </summary>
        [Column("ELEGIVEL_RENAULT")]
        public string ElegivelRenault { get; set; }
    }

    public class ConsultaVeiculoOpcionaisResponseFinal
    {
        public int Opcional { get; set; }

        public string DescricaoOpcional { get; set; }

        public string CodOpcional { get; set; }
    }
}
