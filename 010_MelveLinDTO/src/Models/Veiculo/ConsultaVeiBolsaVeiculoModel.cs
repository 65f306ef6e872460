/*
 * Describes filter fields for querying the vehicle exchange, extending the base company and plate
 * fields. Most properties name a procedure column through Column attributes and carry Range or
 * MaxLength limits, but AnoMax and ValPretendidoMax have no column mapping. Every filter added
 * here is nullable, so an unset filter stays null.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo
{
    /// <summary>
    /// Model base do model de VEI_BOLSA_VEICULO
    /// Deve conter apenas os campos da estrutura da procedure de consulta, anotados com o [Column("Nome Coluna Procedure")]
    /// Referência: https://learn.microsoft.com/en-us/dotnet/framework/data/adonet/data-type-mappings-in-ado-net
    /// </summary>
    public class ConsultaVeiBolsaVeiculoModel : VeiBolsaVeiculoBaseModel
    {
        [Range(0, 99999999, ErrorMessage = "Campo pode ter no máximo de 8 digitos")]
        [Column("PROPRIETARIO")]
        public int? Proprietario { get; set; }

        [MaxLength(10)]
        [Column("COR")]
        public string? Cor { get; set; }

        [MaxLength(20)]
        [Column("MODELO")]
        public string? Modelo { get; set; }

        [MaxLength(2)]
        [Column("SITUACAO")]
        public string? Situacao { get; set; }

        [Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
        [Column("ANO_MODELO")]
        public int? AnoModelo { get; set; }

        /// <summary>
        /// Uses the same 0 to 9999 range as AnoModelo, so 2024 passes and 10000 fails.
        /// </summary>
        [Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
        public int? AnoMax { get; set; }

        [Column("COMBUSTIVEL")]
        public char? Combustivel { get; set; }

        [Column("VAL_PRETENDIDO")]
        public decimal? ValPretendido { get; set; }

        public decimal? ValPretendidoMax { get; set; }
    }
}
