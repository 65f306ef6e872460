/*
 * Describes one CodHistorico entry with validated single-code fields Acao, Pesquisa and Situacao,
 * each paired with a read-only description property. The three getters work the same way. A null
 * or empty code, or one that is not a key in its static dictionary, yields null; otherwise the
 * mapped text is returned. The dictionaries are static and shared by every instance.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.Lorneren
{
    public class HonHistoricoMovimentoModel
    {
        [Required]
        [StringLength(100)]
        public string CodHistorico { get; set; }

        [StringLength(100)]
        public string Historico { get; set; }

        /// <summary>
        /// RegularExpressionAttribute requires the whole value to match, so "BC" passes and "CPX"
        /// fails. A null or empty Acao counts as valid and then makes DesAcao return null.
        /// </summary>
        [StringLength(2)]
        [RegularExpression("CP|CR|BC|AD", ErrorMessage = "Valores possíveis: CP -> Baixar Contas Pagar / CR -> Baixar Contas Receber / BC -> Lançar Banco / AD -> Lançar Adiantamento")]
        public string Acao { get; set; }

        [StringLength(1)]
        [RegularExpression("[NRHS]", ErrorMessage = "Valores possíveis: N -> Nota Fiscal / R -> RPS / H -> Histórico / S -> Sem Título")]
        public string Pesquisa { get; set; }

        [StringLength(1)]
        [RegularExpression("[AI]", ErrorMessage = "Valores possíveis: A -> Ativa / I -> Inativa")]
        public string Situacao { get; set; }

        /// <summary>
        /// Keys must match the Acao pattern above. A code that validation accepts but this map
        /// lacks would make DesAcao return null, and lookup is case-sensitive.
        /// </summary>
        private static readonly Dictionary<string, string> acoes = new Dictionary<string, string> { { "CP", "Baixar Contas Pagar" }, { "CR", "Baixar Contas Receber" }, { "AD", "Lançar Adiantamento" }, { "BC", "Lançar Banco" } };

        public string DesAcao
        {
            get
            {
                if (string.IsNullOrEmpty(Acao))
                    return null;

                if (!acoes.TryGetValue(Acao, out string desAcao))
                {
                    return null;
                }

                return desAcao;
            }
        }

        private static readonly Dictionary<string, string> pesquisas = new Dictionary<string, string> { { "N", "Nota Fiscal" }, { "R", "RPS" }, { "H", "Histórico" }, { "S", "Sem Título" } };

        public string DesPesquisa
        {
            get
            {
                if (string.IsNullOrEmpty(Pesquisa))
                    return null;

                if (!pesquisas.TryGetValue(Pesquisa, out string desAcao))
                {
                    return null;
                }

                return desAcao;
            }
        }

        /// <summary>
        /// Example: Situacao "I" gives DesSituacao "Inativa", while "X" fails validation and, if
        /// read anyway, gives null.
        /// </summary>
        private static readonly Dictionary<string, string> situacoes = new Dictionary<string, string> { { "A", "Ativa" }, { "I", "Inativa" } };

        public string DesSituacao
        {
            get
            {
                if (string.IsNullOrEmpty(Situacao))
                    return null;

                if (!situacoes.TryGetValue(Situacao, out string desAcao))
                {
                    return null;
                }

                return desAcao;
            }
        }
    }
}
