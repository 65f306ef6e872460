/*
 * One agenda entry as shown to the user: raw database times, display texts, status colors, vehicle
 * and customer data, and the linked requests, parts and services. Many flags are nullable chars,
 * so a missing value stays null instead of reading as a character code of zero.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Peca;
using MelveLin.DTO.Responses;

namespace MelveLin.DTO.Models.Geral.Compartilhado
{
    public class AgendasModel
    {
        /// <summary>
        /// The DB-suffixed times are nullable DateTime values, while HoraFimAgenda and other
        /// display fields are separate strings, so changing one does not update the other.
        /// </summary>
        public DateTime? DataAgendamentoDB { get; set; }
        public DateTime? DataTerminoDB { get; set; }
        public string CodigoAgenda { get; set; }
        /// <summary>
        /// IconesAgenda starts as an empty list, unlike Solicitacoes, Pecas, Servicos and
        /// CorVwbCorServico, which stay null until assigned; check those for null before iterating.
        /// </summary>
        public List<IconesAgendaModel> IconesAgenda { get; set; } = new List<IconesAgendaModel>();
        public bool Selecionavel { get; set; }
        public string NroOs { get; set; }
        public string Veiculo { get; set; }
        public string PlacaVeiculo { get; set; }
        public string DesMotivo { get; set; }
        public string HoraFimAgenda { get; set; }
        public string MotivoCancelamentoAgenda { get; set; }
        public char? ParceiroFlychat { get; set; }
        public string NomeCliente { get; set; }
        public string SituacaoAgendamento { get; set; }
        public string AgendamentoEntrega { get; set; }
        public char? Situacao { get; set; }
        public string UsuEntradaVeiculo { get; set; }
        public string CorStatus { get; set; }
        public string CorBordaStatus { get; set; }
        /// <summary>
        /// MecanicoProgramado, NroServicos, ContatoOrigem, AnoModelo and SituacaoOsFront are plain
        /// ints, so an unset value reads as zero.
        /// </summary>
        public int MecanicoProgramado { get; set; }
        public string OrigemDigitalLorneren { get; set; }
        public List<StatusIdVwbCorServicoModel> CorVwbCorServico { get; set; }
        public string DesMotivoBloqueio { get; set; }
        public string AnoFabricacao { get; set; }
        public List<SolicitacoesAgendasModel> Solicitacoes { get; set; }
        public List<PecasAgendasModel> Pecas { get; set; }
        public List<ServicosAgendasModel> Servicos { get; set; }
        public string DataConfirmacaoAgendamento { get; set; }
        public string GerouCheckout { get; set; }
        public string Status { get; set; }
        public string IdAgendamentoSb { get; set; }
        public int NroServicos { get; set; }
        public int? ContatoAnterior { get; set; }
        public char? OrcamentoComprometido { get; set; }
        public string ClienteAguarda { get; set; }
        public char? SituacaoXentry { get; set; }
        public char? AgendamentoFlychat { get; set; }
        public string HintAgenda { get; set; }
        public bool EntregaReagendadaRennotia { get; set; }
        public int ContatoOrigem { get; set; }
        public char? EntregaReagendada { get; set; }
        public string Texto { get; set; }
        public int AnoModelo { get; set; }
        public DateTime? DtaEntrega { get; set; }
        public DateTime? DtaPrevista { get; set; }
        public int SituacaoOsFront { get; set; }
        public DateTime? DtaInicioAtendimento { get; set; }
    }
}
