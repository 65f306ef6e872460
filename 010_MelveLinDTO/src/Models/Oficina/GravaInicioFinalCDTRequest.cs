/*
 * Declares plain property bags, grouped in a Síncrono region and an Assíncrono region, that carry
 * identifiers (Empresa, Revenda, Mecanico, NroOs, NroLancamento, Sequencia), timestamps and hour
 * values between layers. Several build on each other. GravaFinalCdtRequest extends
 * GravaInicioCdtRequest, which wraps a GravaCdtRequest as DadosPrincipais. Two log requests share
 * the key fields of AtualizacaoLogBase, and InclusaoCdtModel and AtualizaDadosCdtOs both derive
 * from DadosCdtModel. No type has behaviour, so every rule lies in the validation attributes or in
 * the chosen types, such as hours held as decimal in some classes and double in others.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    #region Síncrono
    /// <summary>
    /// Identifies one item by Empresa, Revenda, NroOs and NroLancamento and carries new text, hour
    /// and price values for it; every member is non-nullable, so an unset number arrives as 0
    /// rather than null.
    /// </summary>
    public class AtualizaServicoOsCdt
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int NroOs { get; set; }
        public int NroLancamento { get; set; }
        public string Descricao { get; set; }
        public string ObsMecanico { get; set; }
        public decimal HoraServMecanicoCdt { get; set; }
        public decimal ValorUnitario { get; set; }
        public string TipoServico { get; set; }
    }
    /// <summary>
    /// Has the same seven properties as AtualizaDadosOfiServicoOsAuxiliar, but the two types are
    /// unrelated, so a value of one is not accepted where the other is expected without copying
    /// each field.
    /// </summary>
    public class AtualizaDadosMecanicoCdt
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int NroOs { get; set; }
        public int NroLancamento { get; set; }
        public int Mecanico { get; set; }
        public DateTime DtaInicio { get; set; }
        public string ObsMecanico { get; set; }
    }

    /// <summary>
    /// Contato is long while the two solicitation numbers are int, the same types
    /// AlteraOfiServicoSolicitado uses, so the three values copy across without conversion.
    /// </summary>
    public class RetornaDadosOfiCdtEServicoOs
    {
        public long Contato { get; set; }
        public int NroSolicitacao { get; set; }
        public int NroLancamentoSol { get; set; }
    }

    /// <summary>
    /// Inherits every member of GravaInicioCdtRequest, including DadosPrincipais and the turn and
    /// interval times, so an instance is accepted wherever a GravaInicioCdtRequest is, and
    /// GravaInicioCdt and GravaFinalCdt can both be set on one object.
    /// </summary>
    public class GravaFinalCdtRequest: GravaInicioCdtRequest
    {
        public bool GravaFinalCdt { get; set; }
        public bool EncerrarServicoHoraLanche { get; set; } 
    }

    /// <summary>
    /// Keyed by Empresa, Revenda, Contato, NroSolicitacao and NroLancamento rather than by NroOs;
    /// HoraServCdt and ValUnitario are decimal and read as 0 when not set.
    /// </summary>
    public class AlteraOfiServicoSolicitado
    {
        public decimal HoraServCdt { get; set; }
        public decimal ValUnitario { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public int NroSolicitacao { get; set; }
        public int NroLancamento { get; set; }
    }

    /// <summary>
    /// Flat record of every value one write takes, with no nullable members, so DtaEncerramento
    /// reads as DateTime.MinValue and Situacao as '\0' when left unset, and the four booleans
    /// default to false.
    /// </summary>
    public class GravaCdtRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Mecanico { get; set; }
        public long Contato { get; set; }
        public int Sequencia { get; set; }
        public int NroOs { get; set; }
        public int NroSolicitacao { get; set; }
        public int NroLancamento { get; set; }
        public int SecaoOficina { get; set; }
        public int Servico { get; set; }
        public int ExecutadoSecao { get; set; }
        public decimal HoraReal { get; set; }
        public decimal HoraPadrao { get; set; }
        public decimal HoraCobrada { get; set; }
        public decimal ValorUnitario { get; set; }
        public string TipoServico { get; set; }
        public string TipoHora { get; set; }
        public string HoraMaquina { get; set; }
        public char Situacao { get; set; }
        public string Descricao { get; set; }
        public string ObsMecanico { get; set; }
        public DateTime DtaInicio { get; set; }
        public DateTime DtaEncerramento{ get; set; }
        public bool GravarServico { get; set; }
        public bool AlterarServico { get; set; }
        public bool SegueServicos { get; set; }
        public bool ManterAberto { get; set; }
    }

    public class AtualizaDadosOfiServicoOsAuxiliar
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int NroOs { get; set; }
        public int NroLancamento { get; set; }
        public int Mecanico { get; set; }
        public string ObsMecanico { get; set; }
        public DateTime DtaInicio { get; set; }
    }

    /// <summary>
    /// DadosPrincipais is a reference and may be null if a caller omits it; the turn and interval
    /// times are nullable, so null here means not supplied, unlike the DateTime members of
    /// GravaCdtRequest.
    /// </summary>
    public class GravaInicioCdtRequest
    {
        public GravaCdtRequest DadosPrincipais { get; set; }
        public bool GravaInicioCdt { get; set; }
        public bool GravaTempoParado { get; set; }
        public DateTime? UltimoCdt { get; set; }
        public DateTime? InicioIntervalo1 { get; set; }
        public DateTime? FinalIntervalo1 { get; set; }
        public DateTime? InicioIntervalo2 { get; set; }
        public DateTime? FinalIntervalo2 { get; set; }
        public DateTime? FinalTurno1 { get; set; }
        public DateTime? FinalTurno2 { get; set; }
        public DateTime? InicioTurno2 { get; set; }
        public string? ServicoImprodutivo { get; set; }
    }

    /// <summary>
    /// HoraReal is a nullable double while GravaCdtRequest.HoraReal is decimal, so copying one into
    /// the other takes a null check and an explicit cast, for example (decimal)1.5 giving 1.5m.
    /// </summary>
    public class SelecionaDataEncerramentoHoraReal
    {
        public DateTime? DtaEncerramento { get; set; }
        public double? HoraReal { get; set; }
    }

    /// <summary>
    /// Uses the same key set as AtualizacaoLogBase (Empresa, Revenda, Mecanico, DtaInicio,
    /// Sequencia) without deriving from it; ExecutadoSecao is int? here but int in GravaCdtRequest.
    /// </summary>
    public class AtualizaTipoServicoExecutado
    {
        public int Empresa { get; set;}
        public int Revenda { get; set; }
        public int Mecanico { get; set; }
        public DateTime DtaInicio { get; set; }
        public int Sequencia { get; set; }
        public string TipoServico { get; set; }
        public int? ExecutadoSecao { get; set; }
    }

    /// <summary>
    /// Every member is nullable, so a lookup that finds no earlier or current entry can return
    /// nulls instead of zeros.
    /// </summary>
    public class RetornaDadosCdtServicoOs
    {
        public int? NroOsAnterior { get; set; }
        public int? NroLancamentoOsAnterior { get; set; }
        public long? Contato { get; set; }
        public int? NroSolicitacao { get; set; }
        public int? NroLancamento { get; set; }
    }
    /// <summary>
    /// Dados is a reference that may be null, so readers check it before reaching the nested
    /// numbers; HoraServCdt reads as 0 when unset.
    /// </summary>
    public class DadosOfiCdtServicoAuxiliarRetorno 
    {
        public RetornaDadosCdtServicoOs Dados { get; set; }
        public decimal HoraServCdt { get; set; }
    }

    public class RetornaDadosCdtAuxiliar
    {
        public int? NroOs { get; set; }
        public int? NroLancamento { get; set; }

        /// <summary>
        /// Range is inclusive, so 99 passes and 100 fails with the two-digit message; [Required]
        /// only rejects null, which a non-nullable int never is, so 0 also passes.
        /// </summary>
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int SecaoOficina { get; set; }
        public int? Servico { get; set; }

        /// <summary>
        /// MaxLength passes a null string and fails one of seven or more characters.
        /// </summary>
        [MaxLength(6)]
        public string? TipoServico { get; set; }
        public int? ExecutadoSecao { get; set; }
        public decimal? HoraPadrao { get; set; }
        public decimal? HoraCobrada { get; set; }
    }

    public class RetornaNroOSLancamentoAnterior
    {
        public int? NroOs { get; set; }
        public int? NroLancamento { get; set; }
        public int? Servico { get; set; }
    }

    /// <summary>
    /// Same pair of members as the TipoServico and ExecutadoSecao of AtualizaTipoServicoExecutado,
    /// with the same six-character limit on TipoServico.
    /// </summary>
    public class TipoServicoExecutadoAuxiliar
    {
        [MaxLength(6)]
        public string? TipoServico { get; set; }
        public int? ExecutadoSecao { get; set; }
    }

    /// <summary>
    /// Both hours are nullable doubles, unlike the decimal hours in the request types, so moving
    /// them across takes an explicit cast.
    /// </summary>
    public class HoraCobradaRealAuxiliar
    {
        public double? HoraCobrada { get; set; }
        public double? HoraReal { get; set; }
    }

    /// <summary>
    /// Key members shared through inheritance by AtualizaHoraPadraoCobradaCdtRequest and
    /// AtualizacaoLogRequest; a member added here appears in both.
    /// </summary>
    public class AtualizacaoLogBase
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Mecanico { get; set; }
        public int Sequencia { get; set; }
        public DateTime DtaInicio { get; set; }
    }
    public class AtualizaHoraPadraoCobradaCdtRequest : AtualizacaoLogBase
    {
        public decimal HoraPadrao { get; set; }
        public decimal HoraServCdt { get; set; }
    }

    public class AtualizacaoLogRequest : AtualizacaoLogBase
    {
        public int NroOs { get; set; }
        public int NroLancamento { get; set; }
        public int SecaoOficina { get; set; }
        public int Servico { get; set; }
        public int ExecutadoSecao { get; set; }
        public decimal HoraPadrao { get; set; }
        public decimal HoraCobrada { get; set; }
    }

    /// <summary>
    /// Holds current and previous NroOs and NroLancamento side by side but lacks Mecanico,
    /// Sequencia and DtaInicio, so it is not interchangeable with the AtualizacaoLogBase types.
    /// </summary>
    public class AtualizacaoLogRequestDois
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int NroOs { get;set; }
        public int NroOsAnterior { get; set; }
        public int NroLancamento { get; set; }
        public int NroLancamentoAnterior { get; set; }
        public int Servico { get; set; }
    }

    /// <summary>
    /// ServicoImprodutivo is declared as string here and as string? in GravaInicioCdtRequest;
    /// DtaUltimoCDT is nullable, so a missing last entry is null.
    /// </summary>
    public class ValidacoesParametroCdt
    {
        public string ServicoImprodutivo { get; set; }
        public string SituacaoFechamentoCdt { get; set; }
        public string AtualizaServCdt { get; set; }

        public DateTime? DtaUltimoCDT { get; set; }
        public bool EncerrarServicoHoraLanche { get; set; }
    }

    /// <summary>
    /// InicioUltimoCdt is non-nullable here but nullable in DadosTipoHoraRequest, so copying it
    /// into the request needs no check, while copying back needs a null check.
    /// </summary>
    public class RetornaDadosTipoHora
    {
        public bool GravaTempoParado { get; set; }
        public DateTime InicioUltimoCdt { get; set; }
        public DateTime? UltimoCdt { get; set; }
        public char SituacaoUltimoCdt { get; set; }
        public DateTime DtaInicio { get; set; }
    }

    public class DadosTipoHoraRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Mecanico { get; set; }
        public string TipoHora { get; set; }
        public char SituacaoUltimoCdt { get; set; }
        public DateTime DtaInicio { get; set; }
        public DateTime? InicioUltimoCdt { get; set; }
        public DateTime? DtaEncerramento { get; set; }
        public bool SegueServicos { get; set; }
    }

    /// <summary>
    /// UltimoCdt is a non-nullable DateTime while GravaInicioCdtRequest.UltimoCdt is nullable, so
    /// filling this from that needs .Value or a fallback.
    /// </summary>
    public class ConsultaLocAuxiliar
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Mecanico { get; set; }
        public DateTime UltimoCdt { get; set; }
        public int Sequencia { get; set; }
    }

    /// <summary>
    /// [Required] is met by any non-nullable DateTime or char, including the defaults
    /// DateTime.MinValue and '\0'.
    /// </summary>
    public class RetornaBuscaUltimoCdt
    {
        [Required]
        public DateTime DtaInicio { get; set; }
        public DateTime? DtaEncerramento { get; set; }

        [Required]
        public char Situacao { get; set; }
    }

    #endregion
    #region Assíncrono
    public class DatasCdt
    {
        [Required]
        public DateTime DtaInicio { get; set; }
        public DateTime? DtaEncerramento { get; set; }
    }

    /// <summary>
    /// Servico is long? here, while DadosEncerramentoCdtModel declares int Servico, so moving a
    /// value from this model to that one takes an explicit narrowing cast.
    /// </summary>
    public class DadosCdtModel: OfiCdtModel
    {
        public DateTime? DataEncerramento { get; set; }
        public int? NroOs { get; set; }
        public int? NroLancamento { get; set; }
        public string TipoServico { get; set; }
        public int? ExecutadoSecao { get; set; }
        public int SecaoOficina { get;set; }
        public long? Servico { get; set; }
        public decimal? HoraPadrao { get; set; }
        public decimal? HoraCobrada { get; set; }
    }
    /// <summary>
    /// Inherits every DadosCdtModel member; TipoHora and HoraMaquina are nullable chars here but
    /// strings in GravaCdtRequest, and MotivoParada is int here but int? in InsereOfiCdt.
    /// </summary>
    public class InclusaoCdtModel : DadosCdtModel
    {
        public decimal HoraReal { get; set; }
        public char? TipoHora { get; set; }
        public char? HoraMaquina { get; set; }

        [Required]
        public char Situacao { get; set; }
        public int MotivoParada { get; set; }
    }

    /// <summary>
    /// Derives directly from OfiCdtModel, not from DadosCdtModel, and redeclares similar members
    /// with other types: Situacao is a string here but a char in InclusaoCdtModel.
    /// </summary>
    public class DadosEncerramentoCdtModel: OfiCdtModel
    {
        public DateTime? DataEncerramento { get; set; }
        public int? NroOs { get;set; }
        public int? NroLancamento { get; set; }
        public string Situacao { get; set; }
        public int Servico { get; set; }
        public string TipoServico { get; set; }
        public int? ExecutadoSecao { get; set; }
        public char? TipoHora { get; set; }
    }

    public class MaodeobraModeloServicoModel
    {
        public int Empresa { get; set; }
        public string Maodeobra { get; set; }
        public string ModeloServico { get; set; }
    }

    /// <summary>
    /// NroOsAnterior and NroLancamentoAnterior are non-nullable, while the inherited NroOs and
    /// NroLancamento are int?, so an unset earlier value reads as 0 and an unset current one as
    /// null.
    /// </summary>
    public class AtualizaDadosCdtOs: DadosCdtModel
    {
        public int NroOsAnterior { get; set; }
        public int NroLancamentoAnterior { get; set; }
    }
    #endregion



}
