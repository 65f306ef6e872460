/*
 * Identifies an invoice by Empresa, Revenda, number, series, TipoTransacao and Contador, each
 * Required and limited. It also carries an optional Operacao, three one-character NfDespesa
 * switches, Usuario and Fatoperacao.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas
{
    public class NotaReintegracaoContabilModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public Int32 Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public Int32 Revenda { get; set; }

        /// <summary>
        /// Bounds of 0 and 999999999999 use the double Range overload, so a value of up to twelve
        /// digits passes.
        /// </summary>
        [Required]
        [Range(0, 999999999999, ErrorMessage = "Campo pode ter no máximo de 12 digitos")]
        public Int64 NumeroNotaFiscal { get; set; }

        [Required]
        [MaxLength(5)]
        public string SerieNotaFiscal { get; set; }

        [Required]
        [MaxLength(3)]
        public string TipoTransacao { get; set; }

        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public Int32 Contador { get; set; }

        /// <summary>
        /// Nullable Int64, the same type as ComparaCtbModel.Operacao.
        /// </summary>
        public Int64? Operacao { get; set; }

        public Char? NfDespesaValLiquido { get; set; }

        public Char? NfDespesaAbateuIssqn { get; set; }

        public Char? NfDespesaAbateuPcc { get; set; }

        public Int32? Usuario { get; set; }

        public Int32? Fatoperacao { get; set; }
    }
}
