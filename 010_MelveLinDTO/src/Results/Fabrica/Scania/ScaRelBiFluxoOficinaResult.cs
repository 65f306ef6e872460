/*
 * Carries one record of OS tracking data in which every member is a string, including those named
 * for times, minutes, counts, days and months. The class parses, converts and checks nothing. Any
 * numeric or date work on these values needs explicit conversion by the caller, and an unset
 * member reads as null rather than zero.
 */
namespace MelveLin.DTO.Results.Fabrica.Scania;

public class ScaRelBiFluxoOficinaResult
{
    public string DealerId { get; set; }
    public string DateBase { get; set; }
    public string Chassi { get; set; }
    /// <summary>
    /// Os and OsAgendamento are strings here, so "007" and "7" are different values and compare as
    /// unequal.
    /// </summary>
    public string Os { get; set; }
    public string OsAgendamento { get; set; }
    public string Placa { get; set; }
    public string Cliente { get; set; }
    public string TipoOs { get; set; }
    public string Agrupamento { get; set; }
    public string TipoCliente { get; set; }
    public string Linha { get; set; }
    public string Produto { get; set; }
    public string Marca { get; set; }
    public string StatusOs { get; set; }
    public string TempoPadraoSiconNet { get; set; }
    public string TempoGastoSiconNet { get; set; }
    /// <summary>
    /// The stage fields from ChegadaVeiculo through RespLiberacao are independent strings. Nothing
    /// here requires a later stage, such as TerminoServico, to hold a later value than
    /// InicioServico.
    /// </summary>
    public string ChegadaVeiculo { get; set; }
    public string AberturaOs { get; set; }
    public string SolicitacaoCredito { get; set; }
    public string AutorizacaoCredito { get; set; }
    public string ElaboracaoOrcamento { get; set; }
    public string AprovacaoOrcamento { get; set; }
    public string InicioServico { get; set; }
    public string RequisicaoPorSolicitacao { get; set; }
    public string TerminoServico { get; set; }
    public string DescricaoServicosProprios { get; set; }
    public string FechamentoOs { get; set; }
    public string LiberacaoVeiculo { get; set; }
    public string PrevisaoEntrega { get; set; }
    public string NfEmitida { get; set; }
    public string RespLiberacao { get; set; }
    /// <summary>
    /// Mes and Ano are strings that stand apart from the stage fields, and this class does not
    /// derive them from any of those fields.
    /// </summary>
    public string Mes { get; set; }
    public string Ano { get; set; }
    /// <summary>
    /// The fields ending in Min hold text, so they must be parsed before they are summed or
    /// averaged. For example, "15" + "15" with the + operator gives "1515", not 30.
    /// </summary>
    public string ChegadaVeiculoMin { get; set; }
    public string AberturaOsSolCreditoMin { get; set; }
    public string SolicitacaoCreditoMin { get; set; }
    public string AutorizacaoCreditoMin { get; set; }
    public string ElaboracaoOrcamentoMin { get; set; }
    public string AprovacaoOrcamentoMin { get; set; }
    public string AberturaOsServicoMin { get; set; }
    public string InicioServicoRequisicaoMin { get; set; }
    public string RequisicaoServicoMin { get; set; }
    public string InicioServicoTerminoServicoMin { get; set; }
    public string TerminoServicoLiberacaoVeiculoMin { get; set; }
    public string LiberacaoVeiculoFechamentoOsMin { get; set; }
    public string TerminoServicoFechamentoOsMin { get; set; }
    public string InicioServicoAprovacaoOrcamento { get; set; }
    public string ServicoTerminoServicoSemNoturnoFds { get; set; }
    public string TerminoServicoFechamentoOsAte4 { get; set; }
    /// <summary>
    /// AberturaOsInicioServicoAte1, AberturaOsInicioServico1a4 and AberturaOsInicioServicoMais4 are
    /// three independent strings, and nothing here makes exactly one of them set per record.
    /// </summary>
    public string AberturaOsInicioServicoAte1 { get; set; }
    public string AberturaOsInicioServico1a4 { get; set; }
    public string AberturaOsInicioServicoMais4 { get; set; }
    public string QtdSolicitacaoCreditoTotalOs { get; set; }
    public string AberturaOsInicioServicoMesmoDia { get; set; }
    public string RequisicaoPecasAntesInicioServico { get; set; }
    public string RequisicaoPecasAposTerminoServico { get; set; }
    public string OsPecasRequisitadasSemApontamentoTempo { get; set; }
    public string TempoGastoApurado { get; set; }
    public string UsoRotinaLiberacaoVeiculo { get; set; }
    public string TerminoServicoPrevisaoEntrega { get; set; }
    public string PrevisaoEntregaCumpridaMesmoDia { get; set; }
    public string TerminoServicoPrevisaoEntregaMesmoDia { get; set; }
    public string EntregasComAtraso { get; set; }
    public string ExclusoesFaseEntrada { get; set; }
    public string ExclusoesFaseProducao { get; set; }
    public string ExclusoesFaseEntrega { get; set; }
    public string DiaSemanaInicioServico { get; set; }
    public string DiaTerminoServicoDiaInicioServico { get; set; }
    public string DiaSemanaTerminoServico { get; set; }
    public string QtdFinaisDeSemana { get; set; }
    public string TempoNoturno { get; set; }
    public string TempoNoturnoTempoFinaisDeSemana { get; set; }
    /// <summary>
    /// DataAgendamento through HoraChegadaMotorista pair a Data string with a Hora string for each
    /// event, so a full moment needs two members joined.
    /// </summary>
    public string DataAgendamento { get; set; }
    public string HoraAgendamento { get; set; }
    public string DataCriacaoAgendamento { get; set; }
    public string HoraCriacaoAgendamento { get; set; }
    public string DataChegadaMotorista { get; set; }
    public string HoraChegadaMotorista { get; set; }

}
