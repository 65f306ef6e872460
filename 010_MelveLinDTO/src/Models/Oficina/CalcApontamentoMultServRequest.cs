/*
 * Data carriers for a calculation over a mechanic's time on a work order. A base request carries
 * company, branch, order number, an optional mechanic and a start and end time. Derived requests
 * add break and shift windows and the rows to process. Rows come in two shapes: RennotiaPre, with
 * nullable DateTime times, and RennotiaAms, with string times. Request and return types pass lists
 * of RennotiaPre between steps, together with running values such as Rateio, Rateado and
 * AcumuladoRateado. Apart from RennotiaPre.Clone every member is an auto-property, so any ordering
 * or validity rules live in the code that fills these objects.
 */
using MelveLin.Utils;

namespace MelveLin.DTO.Models.Oficina
{
    public class CalcApontamentoMultServRequest
    {
        /// <returns>Codigo da Filial</returns>
        public int Empresa { get; set; }
        /// <returns>Codigo da Frota</returns>
        public int Revenda { get; set; }
        /// <returns>Codigo Ordem de Serviço</returns>
        public int NroOs { get; set; }
        /// <summary>
        /// Nullable here, while RennotiaPre and RennotiaAms hold a non-nullable int Mecanico, so
        /// copying it into a row needs a value or a default.
        /// </summary>
        public int? Mecanico { get; set; }
        public DateTime Data { get; set; }
        /// <summary>
        /// Data, HoraInicial and HoraFinal are independent DateTime values, so nothing here
        /// requires the two times to fall on Data's date or to be in order.
        /// </summary>
        public DateTime HoraInicial { get; set; }
        public DateTime HoraFinal { get; set; }
    }

    /// <summary>
    /// Each break and shift window is a separate pair of nullable start and end times, and nothing
    /// here checks that a start comes before its end.
    /// </summary>
    public class AtualizaRennotiaRequest : CalcApontamentoMultServRequest
    {
        public List<RennotiaAms>? RennotiaAms { get; set; }
        /// <summary>
        /// A TimeSpan, while other durations in this file, such as TempoAux, TempoHora and
        /// TempoLanche, are stored as DateTime?, so moving a value between them needs a conversion.
        /// </summary>
        public TimeSpan? Tempo { get; set; }
        public DateTime? HoraIniIntervalo1 { get; set; }
        public DateTime? HoraFimIntervalo1 { get; set; }
        public DateTime? HoraIniIntervalo2 { get; set; }
        public DateTime? HoraFimIntervalo2 { get; set; }
        public DateTime? HoraIniTurno1 { get; set; }
        public DateTime? HoraFimTurno1 { get; set; }
        public DateTime? HoraIniTurno2 { get; set; }
        public DateTime? HoraFimTurno2 { get; set; }
    }
    /// <summary>
    /// Pairs the precomputed values with the original request, so a step that receives any derived
    /// request gets both.
    /// </summary>
    public class RennotiaPreRequest
    {
        public RetornaDadosPreCalculadosRennotia PreCalculos { get; set; }
        public AtualizaRennotiaRequest AtualizaRennotiaRequest { get; set; }
    }
    /// <summary>
    /// RennotiaAmsAux is the row being worked on, and ListaRennotiaAmsAux collects the results.
    /// </summary>
    public class RennotiaAmsAuxRequest : RennotiaPreRequest
    {
        public RennotiaPre RennotiaAmsAux { get; set; }
        public List<RennotiaPre> ListaRennotiaAmsAux { get; set; }
    }
    /// <summary>
    /// Carries the whole list of RennotiaPre rows, where RennotiaAmsAuxRequest carries one working
    /// row plus a result list.
    /// </summary>
    public class RennotiaAmsRequest : RennotiaPreRequest
    {
        public List<RennotiaPre> ListaRennotiaPre { get; set; }
    }
    /// <summary>
    /// Gives back the updated row list with the new start and end times, TempoAux and FlagIntervalo
    /// for the next step to use.
    /// </summary>
    public class RetornoRennotiaAmsAux
    {
        public List<RennotiaPre> ListaRennotiaAmsAux { get; set; }
        public DateTime? HoraNovaIni { get; set; }
        public DateTime? HoraNovaFim { get; set; }
        public DateTime? TempoAux { get; set; }
        public bool FlagIntervalo { get; set; }
    }
    public class RetornoRennotiaPreAuxUm
    {
        public List<RennotiaPre> ListaRennotiaPre { get; set; }
        public DateTime? HoraNovaIni { get; set; }
        public bool Adicionou { get; set; }
    }
    /// <summary>
    /// Adds TempoAux and the same three running doubles that RennotiaPreAuxDoisRequest carries, so
    /// values from one return can be fed into the next request.
    /// </summary>
    public class RetornoRennotiaPreAuxDois : RetornoRennotiaPreAuxUm
    {
        public DateTime? TempoAux { get; set; }
        /// <summary>
        /// These are double, so repeated sums are not exact: 0.1 + 0.2 gives 0.30000000000000004,
        /// not 0.3.
        /// </summary>
        public double Rateio { get; set; }
        public double Rateado { get; set; }
        public double AcumuladoRateado { get; set; }
    }
    /// <summary>
    /// Repeats the key fields of CalcApontamentoMultServRequest without inheriting from it, and
    /// adds the rows to check.
    /// </summary>
    public class ValidaHorasRennotia
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int NroOs { get; set; }
        public int? Mecanico { get; set; }
        public List<RennotiaAms>? RennotiaAms { get; set; }
    }

    public class RetornoHorarioMecanico
    {
        public MecanicoOficina DadosMecanico { get; set; }
        /// <summary>
        /// A non-nullable string here, but string? in RetornaValidaHorarioMecanico.
        /// </summary>
        public string SubtrairTempo { get; set; }
        public string SubtrairTempo2 { get; set; }
        public bool Resultado { get; set; }
        public DateTime? DataLanche1 { get; set; }
        public DateTime? DataLanche2 { get; set; }
        public DateTime? TempoLanche { get; set; }
        public DateTime? TempoLanche2 { get; set; }
        public DateTime? HoraIniIntervalo1 { get; set; }
        public DateTime? HoraFimIntervalo1 { get; set; }
        public DateTime? HoraIniIntervalo2 { get; set; }
        public DateTime? HoraFimIntervalo2 { get; set; }
        public DateTime? HoraIniTurno1 { get; set; }
        public DateTime? HoraFimTurno1 { get; set; }
        public DateTime? HoraIniTurno2 { get; set; }
        public DateTime? HoraFimTurno2 { get; set; }
    }

    public class BotaoConfirmarRequest
    {
        public CalcApontamentoMultServRequest RequestAba { get; set; }
        public RetornaAtualizaRennotia DadosAtualizaRennotia { get; set; }
    }

    public class RetornaValidaHorarioMecanico
    {
        public DateTime? LancheI { get; set; }
        public DateTime? TempoLanche { get; set; }
        public DateTime? TempoLanche2 { get; set; }
        public string? SubtrairTempo { get; set; }
        public string? SubtrairTempo2 { get; set; }
        public DateTime? Lanche2 { get; set; }
        public DateTime? DataTela { get; set; }
        public DateTime? DataTela2 { get; set; }
        public DateTime? HoraIniTurno1 { get; set; }
        public DateTime? HoraFimTurno1 { get; set; }
        public DateTime? HoraIniTurno2 { get; set; }
        public DateTime? HoraFimTurno2 { get; set; }
        public DateTime? HoraIniIntervalo1 { get; set; }
        public DateTime? HoraFimIntervalo1 { get; set; }
        public DateTime? HoraIniIntervalo2 { get; set; }
        public DateTime? HoraFimIntervalo2 { get; set; }
    }

    /// <summary>
    /// Shares the row fields of RennotiaAms, but with nullable DateTime times and the extra
    /// MudaLancamento.
    /// </summary>
    public class RennotiaPre : ICloneable
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int NroOs { get; set; }
        public int Mecanico { get; set; }
        public int Servico { get; set; }
        public int NroLancamento { get; set; }
        public int NroSolicitacao { get; set; }
        public string MaodeObra { get; set; }
        public string TipoServico { get; set; }
        public string DesTipoServico { get; set; }
        public double Tpr { get; set; }
        /// <summary>
        /// ValServico is decimal, while the apportioning fields PercentualRateio and TempoRateio
        /// are double.
        /// </summary>
        public decimal ValServico { get; set; }
        public double PercentualRateio { get; set; }
        public double TempoRateio { get; set; }
        public DateTime? Data { get; set; }
        public DateTime? HoraInicio { get; set; }
        public DateTime? HoraFim { get; set; }
        public DateTime? TempoHora { get; set; }
        public string SelecaoM { get; set; }
        /// <summary>
        /// RennotiaAms has no such field, so this value is lost when a row is converted to
        /// RennotiaAms.
        /// </summary>
        public string? MudaLancamento { get; set; }

        /// <summary>
        /// MemberwiseClone makes a shallow copy. Every property here is a value type or an
        /// immutable string, so the copy shares no mutable state with the original. The result is
        /// typed object and must be cast back to RennotiaPre.
        /// </summary>
        public object Clone() => this.MemberwiseClone();
    }

    /// <summary>
    /// Screen-facing form of RennotiaPre. Here the times are strings and Data is not nullable, so
    /// converting between the two types needs parsing and null handling.
    /// </summary>
    public class RennotiaAms
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int NroOs { get; set; }
        public int Mecanico { get; set; }
        public int Servico { get; set; }
        public int NroLancamento { get; set; }
        public int NroSolicitacao { get; set; }
        public string MaodeObra { get; set; }
        public string TipoServico { get; set; }
        public string DesTipoServico { get; set; }
        public double Tpr { get; set; }
        public decimal ValServico { get; set; }
        public double PercentualRateio { get; set; }
        public double TempoRateio { get; set; }
        public DateTime Data { get; set; }
        /// <summary>
        /// Times are strings here, and their format is not fixed by this type.
        /// </summary>
        public string HoraInicio { get; set; }
        public string HoraFim { get; set; }
        public string TempoHora { get; set; }
        public string SelecaoM { get; set; }
    }

    /// <summary>
    /// Um, Dois and Tres each extend the previous request. Um holds only HoraIniIntervalo1; its
    /// end, HoraFimIntervalo1, first appears in Dois.
    /// </summary>
    public class RennotiaPreAuxUmRequest
    {
        /// <summary>
        /// The single item is a RennotiaAms with string times, while the list beside it holds
        /// RennotiaPre.
        /// </summary>
        public RennotiaAms? RennotiaPreItem { get; set; }
        public List<RennotiaPre> RennotiaPreAux { get; set; }
        public DateTime? HoraNovaFim { get; set; }
        public DateTime? HoraNovaIni { get; set; }
        public DateTime? HoraIniIntervalo1 { get; set; }
    }
    public class RennotiaPreAuxDoisRequest : RennotiaPreAuxUmRequest
    {
        public DateTime? HoraFimIntervalo1 { get; set; }
        public double Rateio { get; set; }

        public double Rateado { get; set; }
        public double AcumuladoRateado { get; set; }
    }
    public class RennotiaPreAuxTresRequest : RennotiaPreAuxDoisRequest
    {
        public DateTime? TempoAux { get; set; }
    }
    /// <summary>
    /// Holds both row shapes, RennotiaAms and RennotiaPre, on top of the inherited RennotiaAmsAux
    /// list.
    /// </summary>
    public class RetornaAtualizaRennotia : RetornaAtualizaRennotiaFinal
    {
        public List<RennotiaAms>? RennotiaAms { get; set; }
        public List<RennotiaPre>? RennotiaPre { get; set; }
    }
    public class RetornaAtualizaRennotiaFinal
    {
        public List<RennotiaPre> RennotiaAmsAux { get; set; }
        /// <summary>
        /// Kept as strings, unlike the double Rateio and Rateado used during the calculation.
        /// </summary>
        public string TempoARatear { get; set; }
        public string TempoRateado { get; set; }
        public bool BotaoConfirmar { get; set; }
        public string MensagemToast { get; set; }
    }

    /// <summary>
    /// HoraInicial and HoraFim are non-nullable, so when they are not set they default to
    /// DateTime.MinValue (0001-01-01 00:00) rather than null.
    /// </summary>
    public class AtualizaRennotiaPreAuxRequest
    {
        public List<RennotiaPre>? RennotiaAmsAux { get; set; }
        public string? Horas { get; set; }
        /// <summary>
        /// Nullable here, but a non-nullable int in RetornaDadosPreCalculadosRennotia.
        /// </summary>
        public int? ChNroLancamento { get; set; }
        public DateTime? DataSelecionada { get; set; }
        public string ChMudaLancamento { get; set; }
        public DateTime HoraInicial { get; set; }
        public DateTime HoraFim { get; set; }
        public TimeSpan? HorarioDiferenca { get; set; }
        public DateTime? HoraIniIntervalo1 { get; set; }
        public DateTime? HoraFimIntervalo1 { get; set; }
        public DateTime? HoraIniIntervalo2 { get; set; }
        public DateTime? HoraFimIntervalo2 { get; set; }
    }

    /// <summary>
    /// HoraInicial is non-nullable and always has a value, while HoraIni may be null.
    /// </summary>
    public class HoraNovaIniRequest
    {
        public DateTime? DataTela { get; set; }
        public DateTime? HoraIniIntervalo1 { get; set; }
        public DateTime? HoraFimIntervalo1 { get; set; }
        public DateTime? HoraIniIntervalo2 { get; set; }
        public DateTime? HoraFimIntervalo2 { get; set; }
        public DateTime? DataSelecionada { get; set; }
        public DateTime HoraInicial { get; set; }
        public DateTime? HoraIni { get; set; }
    }

    public class RetornaDadosPreCalculadosRennotia
    {
        /// <summary>
        /// Unlike the row lists in the request types, this list is not marked nullable.
        /// </summary>
        public List<RennotiaAms> RennotiaAms { get; set; }
        public double AcumuladoRateado { get; set; }
        public double Rateio { get; set; }
        public double Rateado { get; set; }
        public int ChNroLancamento { get; set; }
        public DateTime? HorarioFimTime { get; set; }
    }
}
