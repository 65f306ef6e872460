using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas
{
    /// <summary>
    /// Opening stock balance of one part. The value is a decimal and the accounting quantity is a
    /// double, so they must not be combined without an explicit conversion.
    /// </summary>
    public class SaldoInicialPecaModel
    {
       
        /// <summary>
        /// ItemEstoque must stay within 0..9999999, which allows at most seven digits.
        /// </summary>
        [Required, Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        public int ItemEstoque { get; set; }

        /// <summary>
        /// VALOR DO ESTOQUE INICIAL
        /// </summary>
        [Required]
        public decimal ValEstoque { get; set; }

        /// <summary>
        /// QUANTIDADE CONTABIL DO ESTOQUE INICIAL
        /// </summary>
        [Required]
        public double QtdContabil { get; set; }
    }
}
