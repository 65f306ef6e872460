/*
 * Flat query result for one work order, made mostly of nullable strings and timestamps. Four
 * read-only properties derive time-of-day text from their paired DateTime fields, so callers set
 * only the dates and the hour strings follow. When a date is null, its hour string is null too.
 */
namespace MelveLin.DTO.Models.Oficina.FichaConversaoAcompOsModel;
public class ConsultaPorChassiModel
{
    public int NroOs { get; set; }
    public string? Chassi { get; set; }
    public string? Recorrencia { get; set; }
    public string? ItensRecorrentes { get; set; }
    public string? Detalhes { get; set; }
    public string? AgenteDiag { get; set; }
    public DateTime? DtaInicial { get; set; }
    public DateTime? DtaTermino { get; set; }
    /// <summary>
    /// The format uses a 24-hour clock, and its ':' is replaced by the current culture's time
    /// separator. A DtaInicial at 2:05:09 PM gives "14:05:09" under a culture that uses colons.
    /// There is no setter, so this value can never drift from DtaInicial.
    /// </summary>
    public string? HoraInicial { get => DtaInicial?.ToString("HH:mm:ss"); }
    public string? HoraTermino { get => DtaTermino?.ToString("HH:mm:ss"); }
    public string? Dificuldade { get; set; }
    public string? ItensDificuldade { get; set; }
    public string? AgenteStatus { get; set; }
    public DateTime? DtaStatusVeiculo { get; set; }
    public string? ProverAuxilioTecnico { get; set; }
    public string? ItensProverAuxilio { get; set; }
    public string? VisitaTecnica { get; set; }
    public string? ItensVisitaTecnica { get; set; }
    public string? AgenteSolicitacao { get; set; }
    public DateTime? DtaSolicitacao { get; set; }
    public string? EmiteRelatorio { get; set; }
    public string? ItensEmiteRelatorio { get; set; }
    public string? Garantia { get; set; }
    public string? ItensGarantia { get; set; }
    public string? AgenteRelatorio { get; set; }
    public DateTime? DtaDoRelatorio { get; set; }
    public string? AgendaServico { get; set; }
    public DateTime? DtaServico { get; set; }
    public string? VerSolicitacaoCliente { get; set; }
    public string? VerPreenchimento { get; set; }
    public string? AgenteQualidade { get; set; }
    public DateTime? DtaQualidade { get; set; }
    public string? RevisarDocumentacao { get; set; }
    public string? ConfereCondicao { get; set; }
    public string? LibretePortaLuvas { get; set; }
    public string? SeparaPecaSubstituida { get; set; }
    public string? Telefonar { get; set; }
    public DateTime? DtaPrimeiroContato { get; set; }
    public DateTime? DtaSegundoContato { get; set; }
    /// <summary>
    /// Same derivation for the two contact timestamps. A null DtaSegundoContato yields a null
    /// HoraSegundoContato, not an empty string.
    /// </summary>
    public string? HoraPrimeiroContato { get => DtaPrimeiroContato?.ToString("HH:mm:ss"); }
    public string? HoraSegundoContato { get => DtaSegundoContato?.ToString("HH:mm:ss"); }
    public string? ExplicaServico { get; set; }
    public string? ExplicaCusto { get; set; }
    public string? AcompanhamentoCliente { get; set; }
    public string? MostraPecaSubstituida { get; set; }
    public string? RetiraCapa { get; set; }
    public string? Resultado { get; set; }
    public string? AgenteEntrega { get; set; }
    public DateTime? DtaEntrega { get; set; }

}
