/*
 * Nested types for SRAtendimentoImediato results and reports. SRAtendimentoImediatoFiltros carries
 * the request. The result groups counts into columns of total, atendidas and pendentes, each an
 * SRAtendimentoImediatoItem of quantity and percentual, with lists of per-class columns and of
 * pending OS and balcao lines. SRAtendimentoRelatorios holds the same kind of figures for a
 * report, together with the rendered files as byte arrays.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.Selrozo
{
    public class ToySRAtendimentoImediatoModel
    {
        /// <summary>
        /// Every column and list is nullable, so a result may leave any section out.
        /// </summary>
        public class SRAtendimentoImediato
        {
            public int clientesCadastrados { get; set; }
            public int clientesAtivos { get; set; }
            public SRAtendimentoImediatoColuna? ordemServico { get; set; }
            public SRAtendimentoImediatoColuna? balcao { get; set; }
            public SRAtendimentoImediatoColuna? requisitados { get; set; }
            public List<SRAtendimentoImediatoColuna>? classeRequisitados { get; set; }
            public List<SRAtendimentoImediatoColuna>? classeSubClasseRequisitados { get; set; }
        }
        /// <summary>
        /// texto labels the column. total, atendidas and pendentes are set separately, so nothing
        /// here forces atendidas plus pendentes to equal total.
        /// </summary>
        public class SRAtendimentoImediatoColuna
        {
            public string? texto { get; set; }
            public SRAtendimentoImediatoItem? total { get; set; }
            public SRAtendimentoImediatoItem? atendidas { get; set; }
            public SRAtendimentoImediatoItem? pendentes { get; set; }
        }
        /// <summary>
        /// Only the detail lists, without the customer counts of SRAtendimentoImediato.
        /// </summary>
        public class SRAtendimentoImediatoPendentes
        {
            public List<SRAtendimentoImediatoColuna>? classeRequisitados { get; set; }
            public List<SRAtendimentoImediatoColuna>? classeSubClasseRequisitados { get; set; }
            public List<SRAtendimentoImediatoOSPendentes>? osPendentes { get; set; }
            public List<SRAtendimentoImediatoBalcaoPendentes>? balcaoPendentes { get; set; }
        }
        /// <summary>
        /// percentual is a double whose scale, fraction or percent, is set by the producer.
        /// </summary>
        public class SRAtendimentoImediatoItem
        {
            public int quantidade { get; set; }
            public double percentual { get; set; }
        }
        /// <summary>
        /// One row per class and subclass, with attended and pending quantities as ints.
        /// </summary>
        public class SRAtendimentoImediatoTr
        {
            public string? classeSubClasse { get; set; }
            public string? classeEspecial { get; set; }
            public int quantidadeAtendida { get; set; }
            public int quantidadePendente { get; set; }
        }

        /// <summary>
        /// Pending line tied to an OS. nroSolicitacao and nroOs identify it, and data is nullable,
        /// so a line may have no date.
        /// </summary>
        public class SRAtendimentoImediatoOSPendentes
        {
            public int contato { get; set; }
            public int itemEstoque { get; set; }
            public string? itemEtoquePub { get; set; }
            public string? desItemEstoque { get; set; }
            public DateTime? data { get; set; }
            public double quantidade { get; set; }
            public string? tipo { get; set; }
            public string? desTipo { get; set; }

            public int nroSolicitacao { get; set; }
            public int nroOs { get; set; }
            public string? classeSubClasse { get; set; }
            public string? classeEspecial { get; set; }

        }

        /// <summary>
        /// Pending line from balcao, identified by nroOrcamento instead of the OS numbers.
        /// </summary>
        public class SRAtendimentoImediatoBalcaoPendentes
        {
            public int contato { get; set; }
            public int itemEstoque { get; set; }
            public string? itemEtoquePub { get; set; }
            public string? desItemEstoque { get; set; }
            public DateTime? data { get; set; }
            public double quantidade { get; set; }
            public string? classeSubClasse { get; set; }
            public string? classeEspecial { get; set; }
            public int nroOrcamento { get; set; }
        }
        /// <summary>
        /// [Required] on these value types cannot fail, and the order of dataInicio and dataFim is
        /// not checked.
        /// </summary>
        public class SRAtendimentoImediatoFiltros
        {
            [Required]
            public int empresa { get; set; }
            [Required]
            public int revenda { get; set; }
            [Required]
            public DateTime dataInicio { get; set; }
            [Required]
            public DateTime dataFim { get; set; }
        }




        public class SRAtendimentoRelatorios
        {
            public int clientesCadastrados { get; set; }
            public int clientesAtivos { get; set; }
            public SRAtendimentoRelatoriosColuna? AtendimentoServico { get; set; }
            public SRAtendimentoRelatoriosColuna? AtendimentoOS { get; set; }
            public SRAtendimentoRelatoriosColuna? AtendimentoBalcao { get; set; }
            public string? tipoRelatorios { get; set; }
            /// <summary>
            /// Report files as raw bytes; both are nullable, so either report may be absent.
            /// </summary>
            public byte[]? Relatorio { get; set; }
            public byte[]? RelatorioPecasPendentes { get; set; }


        }
        /// <summary>
        /// Unlike SRAtendimentoImediatoColuna, total here is a plain count and there is no texto
        /// label.
        /// </summary>
        public class SRAtendimentoRelatoriosColuna
        {
            public int total { get; set; }
            public SRAtendimentoImediatoItem? atendidas { get; set; }
            public SRAtendimentoImediatoItem? pendentes { get; set; }
        }

        /// <summary>
        /// Header with company names, customer counts and the period.
        /// </summary>
        public class SRAtendimentoRelatoriosCabecalho
        {
            public string? Concessionaria { get; set; }
            public string? RazaoSocial { get; set; }
            public int clientesCadastrados { get; set; }
            public int clientesAtivos { get; set; }
            public DateTime dataInicio { get; set; }
            public DateTime dataFim { get; set; }
        }
    }
}
