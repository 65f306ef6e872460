/*
 * Query parameters: two Range-checked keys, the selector SelecaoPor, and six optional bounds in
 * pairs. No attribute ties a pair to the selector or checks that the initial value precedes the
 * final one.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiOrdemServicoSolicitacaoGarantiaParametrosModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }

        /// <summary>
        /// RegularExpressionAttribute converts the int to text and requires the whole string to
        /// match. Only 0, 1 and 2 pass, and 10 fails because the pattern matches just its first
        /// digit.
        /// </summary>
        [Required]
        [RegularExpression(@"[012]", ErrorMessage = @"Apenas números entre [0...2]: 0 -> Data de Abertura de OS 1 -> Data de Encerramento de OS 2 -> Intervalo de OS")]
        public int SelecaoPor { get; set; }

        public DateTime? DtaEmissaoInicial { get; set; }
        public DateTime? DtaEmissaoFinal { get; set; }
        public DateTime? DtaEncerramentoInicial { get; set; }
        public DateTime? DtaEncerramentoFinal { get; set; }
        public int? NroOsInicial { get; set; }
        public int? NroOsFinal { get; set; }

    }
}
