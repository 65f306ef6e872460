/*
 * Holds the request and the reply for the LCTO step on a service order. The request identifies the
 * order by Empresa, Revenda, Usuario, Cliente, Contato and NroOS, and carries single-letter
 * answers to confirmation prompts plus two button states. The reply nests bool? flags for four
 * areas of the maintenance screen: the main screen, the sellers table, the services table and the
 * parts table. It also carries a message for the customer. No type here contains logic; the only
 * rules are the validation attributes.
 */
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class AbreFechaLCTOModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
        public int Cliente { get; set; }
        public int Contato { get; set; }
        public int NroOS { get; set; }
        /// <summary>
        /// Only the whole value S or N passes, and case counts, because RegularExpressionAttribute
        /// requires the match to cover the entire string. So "S" passes, while "s" and "SN" fail.
        /// Null and empty strings also pass, so an unanswered prompt is not a validation error. The
        /// same rule repeats on every Pergunta property below.
        /// </summary>
        [RegularExpression(@"[SN]", ErrorMessage = "S -> Sim  N -> Não")]
        public string? PerguntaPossuiInconsistencias { get; set; }
        [RegularExpression(@"[SN]", ErrorMessage = "S -> Sim  N -> Não")]
        public string? PerguntaProsseguirFechamento { get; set; }
        [RegularExpression(@"[SN]", ErrorMessage = "S -> Sim  N -> Não")]
        public string? PerguntaDescontarTempoServicos { get; set; }
        [RegularExpression(@"[SN]", ErrorMessage = "S -> Sim  N -> Não")]
        public string? PerguntaConfirmaLiberacaoLancamentos { get; set; }
        /// <summary>
        /// These are nullable so that null can mean no state was sent. They mirror IncluirItens and
        /// FechaOS in TabelaBotoesTelaPrincipal.
        /// </summary>
        public bool? StatusBtnIncluirItens { get; set; }
        public bool? StatusBtnFechaOS { get; set; }
        [RegularExpression(@"[SN]", ErrorMessage = "S -> Sim  N -> Não")]
        public string? PerguntaConServicoNaoExecutado { get; set; }
    }

    /// <summary>
    /// Both members are optional, so a reply may carry only a message, only button states, both or
    /// neither.
    /// </summary>
    public class RespostaLCTO
    {
        public ListaBotõesTelaManutencaoOrdemServico? ListaBotoes { get; set; }
        public string? MensagemCliente { get; set; }
    }

    /// <summary>
    /// Each property is one screen area, and a null area leaves all of its buttons unset.
    /// TabelaOutrasInformaçõesVendedores keeps its accented letters as the JSON key under
    /// Json.NET's default naming, so clients must match that key exactly.
    /// </summary>
    public class ListaBotõesTelaManutencaoOrdemServico
    {
        public TabelaBotoesTelaPrincipal? BotoesTelaPrincipal { get; set; }
        public TabelaOutrasInformações? TabelaOutrasInformaçõesVendedores { get; set; }
        public TabelaBotoesServicos? TabelaServicos { get; set; }
        public TabelaBotoesPecas? TabelaPecas { get; set; }
    }

    public class TabelaOutrasInformações
    {
        public bool? IncluirVendedor { get; set; }
        public bool? ExcluirVendedor { get; set; }
    }

    public class TabelaBotoesTelaPrincipal
    {
        public bool? IncluirItens { get; set; }
        public bool? FechaOS { get; set; }
        public bool? ImprimeOS { get; set; }
        public bool? Orcamento { get; set; }
        public bool? Altera { get; set; }
        public bool? Salva { get; set; }
        public bool? Cancela { get; set; }
        public bool? Exclui { get; set; }
        public bool? AbreOSIterna { get; set; }
        public bool? ConExecucao { get; set; }
        public bool? FechaLcto { get; set; }
        public bool? LiberarLcto { get; set; }
        public bool? ImprimeControleServicos { get; set; }
        public bool? CheckinOficina { get; set; }
    }

    /// <summary>
    /// Detalhes also appears in TabelaBotoesPecas, so in JSON only the parent property tells the
    /// two flags apart.
    /// </summary>
    public class TabelaBotoesServicos
    {
        public bool? AbrirServico { get; set; }
        public bool? ExcluirServico { get; set; }
        public bool? BloquearServico { get; set; }
        public bool? DesbloquearServico { get; set; }
        public bool? AlterarDescricao { get; set; }
        public bool? AlterarMecanico { get; set; }
        public bool? AlterarServico { get; set; }
        public bool? AlterarValorUnitarioServico { get; set; }
        public bool? Detalhes { get; set; }
        public bool? ConsultaServicoEmAndamento { get; set; }
        public bool? ExcluirServicoSeguro { get; set; }
        public bool? AlterarNroSGServ { get; set; }
    }

    public class TabelaBotoesPecas
    {
        public bool? BloquearPecas { get; set; }
        public bool? DesbloquearPecas { get; set; }
        public bool? AlterarMecanicoPeca { get; set; }
        public bool? AlterarPrecoUnitarioPeca { get; set; }
        public bool? AtualizarPrecoUnitario { get; set; }
        public bool? Detalhes { get; set; }
        public bool? RelacaoSeparacaoPecas { get; set; }
        public bool? ExcluirPeca { get; set; }
        public bool? DevolverPeca { get; set; }
        public bool? TransfereTerceirosAlocado { get; set; }
        public bool? AlterarNroSG { get; set; }
        public bool? PecaExterna { get; set; }
    }
}
