/*
 * Extends NotaComissaoFIBaseModel with a validated Modalidade, TipoTransacao and Chaves, and two
 * boolean flags.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo.Transacoes.Saidas
{
    public class ModalidadeClickRequestModel : NotaComissaoFIBaseModel
    {
        /// <summary>
        /// Fifteen letters are accepted. X and Z, which MarcaChangeRequestModel allows, fail here.
        /// </summary>
        [Required]
        [Column("MODALIDADE")]
        [RegularExpression("[ACDGILORSTVPMNU]", ErrorMessage = "Apenas valor (A -> Atacado  C -> Complemento ICMS  D -> Nota Fiscal de Despesa  G -> Garantia  I -> O.S. Interna  L -> Descrição Livre  O -> Nota fiscal de Locação de Veículos (Sistema de Controle de Locações)  R -> Recebimento de garantia  S -> Garantia Fornecedor  T -> Nota Fiscal Retroativa  V -> Varejo  P -> Complemento de IPI  M -> Complemento de Preço  N -> Nota de Débito  U -> Nota Data Passada))")]
        public char Modalidade { get; set; }
        [Required]
        public bool ChkAjusteEstorno { get; set; }
        [Required]
        [Column("TIPO_TRANSACAO")]
        public string TipoTransacao { get; set; }
        /// <summary>
        /// Chaves is declared nullable, yet Required rejects a null, empty or whitespace value, so
        /// a value must be sent.
        /// </summary>
        [Required]
        [Column("CHAVES")]
        public string? Chaves { get; set; }
        public bool PerguntaOkModalidade { get; set; }
    }
}
