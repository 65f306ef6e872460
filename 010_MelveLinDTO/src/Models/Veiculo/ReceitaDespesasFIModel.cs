/*
 * One revenue or expense line of a financing operation, with its type, sequence, amount, debit or
 * credit code, account, counterparty, note and control text. Validation limits each string's
 * length and restricts DC to a single D or C.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo
{
    public class ReceitaDespesasFIModel
    {
        [StringLength(30, MinimumLength = 0)]
        public string TipoRetorno { get; set; }
        /// <summary>
        /// The default 0 falls outside 1 through 999 and fails validation.
        /// </summary>
        [Range(1, 999, ErrorMessage = "O valor deve estar entre 1 e 999.")]
        public int Sequencia { get; set; }
        public decimal Valor { get; set; }

        /// <summary>
        /// Null is accepted; any other value must be exactly D or C.
        /// </summary>
        [RegularExpression("[DC]", ErrorMessage = "D-> Despesa  C-> Receita")]
        public char? DC { get; set; }

        [StringLength(30, MinimumLength = 0)]
        public string Conta { get; set; }

        [StringLength(70, MinimumLength = 0)]
        public string ClienteFornecedor { get; set; }

        [StringLength(200, MinimumLength = 0)]
        public string Observacao { get; set; }

        [StringLength(15, MinimumLength = 0)]
        public string Controle { get; set; }
    }
}
