/*
 * Describes one costing line: a Formula code of up to 10 characters, a line number, a Veiculo
 * code, two required decimal amounts, and an optional percentage and ClienteFi.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiculoCusteioAux
    {
        [Required]
        [MaxLength(10)]
        public string Formula { get; set; }
        /// <summary>
        /// Accepts 0 through 99999, while 100000 fails with the attached message. An unset
        /// LinhaFormula reads 0 and passes.
        /// </summary>
        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int LinhaFormula { get; set; }
        [Required]
        [MaxLength(20)]
        public string Veiculo { get; set; }
        [Required]
        public decimal ValHistorico { get; set; }
        [Required]
        public decimal ValPresente { get; set; }
        public double? Percentual { get; set; }
        public int? ClienteFi { get; set; }
    }
}
