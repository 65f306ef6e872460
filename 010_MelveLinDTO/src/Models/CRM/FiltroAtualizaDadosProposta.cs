/*
 * Carries the request and response for refreshing a proposal's data. FiltroAtualizaDadosProposta
 * sends the keys and the current StatusBotoesProposta flags. ResultadoAtualizaDadosProposta
 * returns the proposal row, the negotiation row, a formation model, a page index and the button
 * flags again. Validation attributes bound the numeric keys and the string lengths. The response
 * types hold no behavior, so any rule on the returned values is applied wherever they are filled.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.CRM
{
    public class FiltroAtualizaDadosProposta
    {
        [Range(0, 999999, ErrorMessage = "O campo aceita apenas valores entre 0 e 999999.")]
        public int Empresa { get; set; }

        [Range(0, 99, ErrorMessage = "O campo aceita apenas valores entre 0 e 99.")]
        public int Revenda { get; set; }

        /// <summary>
        /// The upper bound does not fit an int, so this Range binds to its double overload and the
        /// long is compared as a double; 9999999999 converts to double exactly.
        /// </summary>
        [Range(0, 9999999999, ErrorMessage = "O campo aceita apenas valores entre 0 e 9999999999.")]
        public long Contato { get; set; }

        [Range(0, 99999, ErrorMessage = "O campo aceita apenas valores entre 0 e 99999.")]
        public int AplicacaoUsuario { get; set; }

        public StatusBotoesProposta StatusBotoes { get; set; }
    }

    public class ResultadoAtualizaDadosProposta
    {
        public int NegociacaoPaginaIndex { get; set; }
        public CdsPropostaFaa CdsProposta { get; set; }
        public CdsNegociacoesFaa CdsNegociacoes { get; set; }
        public NegociacaoFaaModel CdsFormacao { get; set; }
        public StatusBotoesProposta Botoes { get; set; }
    }

    public class StatusBotoesProposta
    {
        public bool StatusBotaoIncluirProposta { get; set; }
        public bool StatusBotaoAbrirProposta { get; set; }
        public bool StatusBotaoImprimeProposta { get; set; }
        public bool StatusBotaoFormacaoPreco { get; set; }
    }

    public class CdsPropostaFaa
    {
        [Range(0, 99999, ErrorMessage = "O campo aceita apenas valores entre 0 e 99999.")]
        public int NegociacaoFinal { get; set; }

        [MaxLength(20, ErrorMessage = "O campo aceita no máximo 20 caracteres.")]
        public string Veiculo { get; set; }

        /// <summary>
        /// Required never fails on a non-nullable DateTime, so an unset value reaches consumers as
        /// default(DateTime).
        /// </summary>
        [Required]
        public DateTime DtaEmissao { get; set; }

        /// <summary>
        /// Both checks must pass: null or empty text fails Required, and anything longer than one
        /// character fails MaxLength.
        /// </summary>
        [Required]
        [MaxLength(1, ErrorMessage = "O campo aceita no máximo 1 caractere.")]
        public string SituacaoCodigo { get; set; }

        public string Situacao { get; set; }

        public DateTime DtaAprovacaoGerente { get; set; }

        public DateTime DtaAprovacaoFinanceiro { get; set; }

        [Range(0, 9999999, ErrorMessage = "O campo aceita apenas valores entre 0 e 9999999.")]
        public int Proposta { get; set; }

        [Range(0, 99, ErrorMessage = "O campo aceita apenas valores entre 0 e 99.")]
        public int Revenda { get; set; }

        [MaxLength(20, ErrorMessage = "O campo aceita no máximo 20 caracteres.")]
        public string Modelo { get; set; }

        [MaxLength(17, ErrorMessage = "O campo aceita no máximo 17 caracteres.")]
        public string Chassi { get; set; }

        [MaxLength(100, ErrorMessage = "O campo aceita no máximo 100 caracteres.")]
        public string DesModelo { get; set; }

        [Range(0, 9999999, ErrorMessage = "O campo aceita apenas valores entre 0 e 9999999.")]
        public int Pedido { get; set; }
    }

    public class CdsNegociacoesFaa
    {
        [Range(0, 99999, ErrorMessage = "O campo aceita apenas valores entre 0 e 99999.")]
        public int Negociacao { get; set; }

        public DateTime DtaNegociacao { get; set; }

        /// <summary>
        /// These bounds bind to the double overload of Range, so the decimal is converted to double
        /// for the comparison.
        /// </summary>
        [Range(0, 999999999999999.99, ErrorMessage = "O campo aceita apenas valores entre 0 e 999999999999999.99.")]
        public decimal Valor { get; set; }
    }
}
