/*
 * Carries one vehicle's record for validation: Empresa, Veiculo and NroRegistro are required and
 * bounded by digit count or length, and every other field may be left null.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo
{
    public class AgregaDesagregaVeiculoModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }

        [Required]
        [MaxLength(20)]
        public string Veiculo { get; set; }

        /// <summary>
        /// NroRegistro is a long because 12 digits go past int.MaxValue (2,147,483,647); this Range
        /// overload converts the value to double, which holds every integer up to 999999999999
        /// exactly.
        /// </summary>
        [Required]
        [Range(0d, 999999999999d, ErrorMessage = "Campo pode ter no máximo de 12 digitos")]
        public long NroRegistro { get; set; }

        public DateTime? DtaRegistro { get; set; }

        [MaxLength(9)]
        public string Tipo { get; set; }

        [MaxLength(35)]
        public string Descricao { get; set; }

        public int? NroOsServico { get; set; }

        public int? RevendaNfEntrada { get; set; }

        public long? ContatoNfEntrada { get; set; }
    }
}
