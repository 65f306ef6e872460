/*
 * Describes one modalidade row keyed by EMPRESA and COD_MODALIDADE, where most switches are
 * single-character S/N flags checked by RegularExpression. ChecarCamposDependentes clears fields
 * whose enabling flag is off, so it has to run after the flags are set and before the dependent
 * values are used. The validation attributes only report errors; they never apply that clearing.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiModalidadeModel
    {
        [Required]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Column("COD_MODALIDADE")]
        public int Codigo { get; set; }

        [Required]
        [Column("DESCRICAO")]
        public string? Descricao { get; set; }

        [Column("VAL_MODALIDADE")]
        public decimal? Valor { get; set; }

        /// <summary>
        /// RegularExpressionAttribute requires the whole value to match, so only 'S' or 'N' pass;
        /// null passes too, since the attribute accepts null values.
        /// </summary>
        [RegularExpression("[SN]", ErrorMessage = "O campo permie apenas as letras S ou N.")]
        [Column("PERMITE_ALT_VALOR")]
        public char? PermiteAlterarValor { get; set; }

        [RegularExpression("[SN]", ErrorMessage = "O campo permie apenas as letras S ou N.")]
        [Column("IMP_VALOR_OBS_PROPOSTA")]
        public char? ImprimirValorNaObservacao { get; set; }

        [RegularExpression("[SN]", ErrorMessage = "O campo permie apenas as letras S ou N.")]
        [Column("IMP_VALOR_OBS_INTERNA_PROPOSTA")]
        public char? ImprimirValorNaObservacaoInterna { get; set; }

        /// <summary>
        /// MaxLength counts characters: null passes, 100 characters pass, 101 fail.
        /// </summary>
        [MaxLength(100, ErrorMessage = "Este campo permite no máximo 100 caracteres.")]
        [Column("OBSERVACAO")]
        public string? Observacao { get; set; }

        [MaxLength(100, ErrorMessage = "Este campo permite no máximo 100 caracteres.")]
        [Column("OBSERVACAO_INTERNO")]
        public string? ObservacaoInterna { get; set; }

        [RegularExpression("[SN]", ErrorMessage = "O campo permie apenas as letras S ou N.")]
        [Column("IMP_OBS_PROPOSTA")]
        public char? ImprimirObservacao { get; set; }

        [RegularExpression("[SN]", ErrorMessage = "O campo permie apenas as letras S ou N.")]
        [Column("IMP_OBS_INTERNA_PROPOSTA")]
        public char? ImprimirObservacaoInterna { get; set; }

        [RegularExpression("[SN]", ErrorMessage = "O campo permie apenas as letras S ou N.")]
        [Column("SOLICITA_OBS_PROPOSTA")]
        public char? SolicitarObservacao { get; set; }

        [RegularExpression("[SN]", ErrorMessage = "O campo permie apenas as letras S ou N.")]
        [Column("LANCAR_CONDPAG_AUT")]
        public char? LancarCondicaoDePagamento { get; set; }

        /// <summary>
        /// Kept only while LancarCondicaoDePagamento holds a value other than 'N' or null; see
        /// ChecarCamposDependentes.
        /// </summary>
        [Column("COND_PAGAMENTO")]
        public int? CondicaoDePagamento { get; set; }

        [RegularExpression("[SN]", ErrorMessage = "O campo permie apenas as letras S ou N.")]
        [Column("LANCAR_FI_AUT")]
        public char? LancarFI { get; set; }

        [Column("CONTA_FI")]
        public int? ContaFI { get; set; }

        [RegularExpression("[SN]", ErrorMessage = "O campo permie apenas as letras S ou N.")]
        [Column("OBRIGA_PROPOSTA")]
        public char? ModalidadeObrigatoria { get; set; }

        [RegularExpression("[SN]", ErrorMessage = "O campo permie apenas as letras S ou N.")]
        [Column("INATIVO_CONSULTA")]
        public char? Inativo { get; set; }

        [RegularExpression("[SN]", ErrorMessage = "O campo permie apenas as letras S ou N.")]
        [Column("SOLICITA_PERGUNTA")]
        public char? RealizarPergunta { get; set; }

        /// <summary>
        /// Three independent checks, each treating null like 'N': with ImprimirObservacao off,
        /// SolicitarObservacao becomes 'N'; with LancarCondicaoDePagamento off, CondicaoDePagamento
        /// becomes null; with LancarFI off, ContaFI becomes null. Any other flag value, including
        /// 'S', leaves the dependent field as it was, and the flags themselves are never changed.
        /// Example: LancarFI = null and ContaFI = 42 gives ContaFI = null.
        /// </summary>
        public void ChecarCamposDependentes()
        {
            if (ImprimirObservacao == 'N' || ImprimirObservacao == null)
                SolicitarObservacao = 'N';

            if (LancarCondicaoDePagamento == 'N' || LancarCondicaoDePagamento == null)
                CondicaoDePagamento = null;

            if (LancarFI == 'N' || LancarFI == null)
                ContaFI = null;
        }
    }
}
