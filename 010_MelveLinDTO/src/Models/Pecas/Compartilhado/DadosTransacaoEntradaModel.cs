/*
 * Describes an incoming transaction by its type, subtype letter and invoice series.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas.Compartilhado
{
    public class DadosTransacaoEntradaModel
    {
        [MaxLength(3)]
        public string TipoTransacao { get; set; }

        /// <summary>
        /// The pattern must cover the whole converted char, so only N, T, D, A, I, P or Z pass. An
        /// unset char is the null character and fails.
        /// </summary>
        [RegularExpression("[NTDAIPZ]", ErrorMessage = "N = Normal " +
        " T = Transferencia " +
        " S = Terceiros " +
        " L = Litigio " +
        " D = Devolucão " +
        " A = Ajuste " +
        " I = Venda Interna " +
        " P = Pertence a Terceiros " +
        " Z = Propriedade da Revenda armazenados em terceiros (Armazens Gerais)")]
        public char SubTipoTransacao { get; set; }

        [MaxLength(5)]
        public string SerieNotaFiscal { get; set; }
    }
}
