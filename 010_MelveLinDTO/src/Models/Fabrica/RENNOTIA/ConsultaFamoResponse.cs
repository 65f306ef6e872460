/*
 * Data-only shapes for hour figures grouped by mechanic and service type. BuscaDadoMecanico holds
 * raw nullable rows, DadoFamo and ResumoTipoServico hold per-line and per-type hours,
 * DadosMecanicoImpressao and TotalOs hold per-mechanic print totals, and ConsultaFamoResponse
 * bundles lists with many ratio and total values. ImprimeFamoRequest gathers a title, print
 * blocks, totals and the per-type summary into one request. None of the types contain logic, so
 * every sum or ratio they carry is computed and assigned by callers.
 */
using MelveLin.DTO.Models.Geral;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA;

/// <summary>
/// One row per mechanic and service entry. Every value type here is nullable, so an absent column
/// stays null instead of becoming zero or a default date.
/// </summary>
public class BuscaDadoMecanico
{
	public int? Empresa { get; set; }	
	public int? Revenda { get; set; }	
	public int? Mecanico { get; set; }	
	public string NomeMecanico { get; set; }	
	public string TipoServico { get; set; }	
	public string DesTiposervico { get; set; }	
	/// <summary>
	/// TipoServicoOS, Produtivo and TipoHora each hold a single-character code; null means no code
	/// was supplied.
	/// </summary>
	public char? TipoServicoOS { get; set; }	
	public char? Produtivo { get; set; }	
	public DateTime? DtaEncerramento { get; set; }	
	public int? Sequencia { get; set; }	
	public DateTime? DtaInicio { get; set; }	
	public int? SituacaoOS { get; set; }	
	public char? TipoHora { get; set; }	
	public DateTime? DtaFinalServico { get; set; }	
	public decimal? HoraReal { get; set; }	
	public decimal? HoraCobrada { get; set; }	
	public decimal? HoraPadrao { get; set; }	

}

/// <summary>
/// Unlike BuscaDadoMecanico, the three hour fields are non-nullable. Copying from a row therefore
/// needs a fallback such as HoraReal ?? 0, and a DadoFamo built without them holds 0.
/// </summary>
public class DadoFamo
{
    public string? TipoServico { get; set; }
    public string? DesTiposervico { get; set; }
    public decimal HoraReal { get; set; }
    public decimal HoraPadrao { get; set; }
    public decimal HoraCobrada { get; set; }
    public int? Mecanico { get; set; }
    public string? NomeMecanico { get; set; }
    public char? TipoServicoOS { get; set; }
    public char? Produtivo { get; set; }
}

/// <summary>
/// Same hour trio as DadoFamo but nullable, so a service type with no value keeps null rather than
/// 0.
/// </summary>
public class ResumoTipoServico
{
    public string? TipoServico { get; set; }
    public string? DesTiposervico { get; set; }
    public decimal? HoraReal { get; set; }
    public decimal? HoraCobrada { get; set; }
    public decimal? HoraPadrao { get; set; }
}

public class ParametroCdt
{
    public string MostrarTprPorLcto { get; set; }
    public char? SomarTprPorLcto { get; set; }
}

/// <summary>
/// Also carries every member inherited from InfoRevendaModel. All four of its own members are
/// nullable, so a request may omit any of them.
/// </summary>
public class ImprimeFamoRequest : InfoRevendaModel
{
    public string? Titulo { get; set; }
    public List<DadosMecanicoImpressao>? InfoImpressao { get; set; }
    public TotalOs? TotalInfo { get; set; }
    public List<ResumoTipoServico>? ResumoTipoServico { get; set; }
}

/// <summary>
/// All six totals are nullable and none is computed here; each stays null until a caller assigns
/// it.
/// </summary>
public class TotalOs
{
    public decimal? TotalNormal { get; set; }
    public decimal? OsAndamento { get; set; }
    public decimal? TotalAnterior { get; set; }
    public decimal? TotalAtual { get; set; }
    public decimal? OsEncerradas { get; set; }
    public decimal? TotalAcumulado { get; set; }
}

/// <summary>
/// Every numeric member is a non-nullable decimal, so a new instance starts with all totals and
/// coefficients at 0. Only InfoListaServicoMecanico can be null.
/// </summary>
public class DadosMecanicoImpressao
{
    public bool Resumo { get; set; }
    public List<DadoFamo>? InfoListaServicoMecanico { get; set; }
    public decimal DPvGarantiaRevisao { get; set; }
    public decimal DPvProdutivasExternas { get; set; }
    public decimal DPvProdutivasInternas { get; set; }
    public decimal DPvPerdidas { get; set; }
    public decimal DPvPrevisto { get; set; }
    public decimal DPvVendida { get; set; }
    public decimal DPvImprodutivas { get; set; }
    public decimal DPvO5 { get; set; }
    public decimal DPvO2 { get; set; }
    public decimal TotalHorasProdutivasExternas { get; set; }
    public decimal TotalHorasGarantiaRevisao { get; set; }
    public decimal TotalHorasProdutivqasInternas { get; set; }
    public decimal TotalHorasProdutivas { get; set; }
    public decimal TotalHorasImprodutivas { get; set; }
    public decimal TotalHorasPerdidas { get; set; }
    public decimal TotalTeorico { get; set; }
    public decimal TotalPrevisto { get; set; }
    public decimal TotalVendidas { get; set; }
    public decimal TotalPresenca { get; set; }
    public decimal TotalCoeProdutividade { get; set; }
    public decimal TotalCoeEficiencia { get; set; }
    public decimal TotalCoeGarantiaRevisao { get; set; }
    public decimal TotalCoeOciosidade { get; set; }
    public decimal TotalCoeVendidasPorTeorico { get; set; }
    public decimal TotalCoePerdidas { get; set; }
    public decimal TotalCoeVendidasPorAplicadas { get; set; }
    public decimal TotalCoeVendidasPorDisponiveis { get; set; }
    public decimal TotalCoeAplicadasPorDisponiveis { get; set; }
    public decimal TotalCoeAproveitamento { get; set; }
}

/// <summary>
/// Values with and without the R suffix are separate properties; nothing here links them or derives
/// one from the other.
/// </summary>
public class ConsultaFamoResponse
{
    public List<ResumoTipoServico>? ResumoTipoServico { get; set; }
    public List<DadoFamo> ListaFamo { get; set; }
    public List<BuscaDadoMecanico> ListaConsultaMecanico { get; set; }
    public decimal? DPvCoeProdutividadeR { get; set; }
    public decimal? DPvCoeEficienciaR { get; set; }
    public decimal? DPvCoeGarantiaRevisaoR { get; set; }
    public decimal? DPvCoeOciosidadeR { get; set; }
    public decimal? DPvCoeVendidasPorTeoricoR { get; set; }
    public decimal? DPvCoePerdidasR { get; set; }
    public decimal? DPvCoeVendidasPorAplicadasR { get; set; }
    public decimal? DPvCoeVendidasPorDisponiveisR { get; set; }
    public decimal? DPvCoeAplicadasPorDisponiveisR { get; set; }
    public decimal? DPvCoeAproveitamentoR { get; set; }
    public decimal? DPvCoeProdutividade { get; set; }
    public decimal? DPvCoeEficiencia { get; set; }
    public decimal? DPvCoeGarantiaRevisao { get; set; }
    public decimal? DPvCoeOciosidade { get; set; }
    public decimal? DPvCoeVendidasPorTeorico { get; set; }
    public decimal? DPvCoePerdidas { get; set; }
    public decimal? DPvCoeVendidasPorAplicadas { get; set; }
    public decimal? DPvCoeVendidasPorDisponiveis { get; set; }
    public decimal? DPvCoeAplicadasPorDisponiveis { get; set; }
    public decimal? DPvCoeAproveitamento { get; set; }
    public decimal? DPvGarantiaRevisaoR { get; set; }
    public decimal? DPvProdutivasExternasR { get; set; }
    public decimal? DPvProdutivasInternasR { get; set; }
    public decimal? DPvPerdidasR { get; set; }
    public decimal? DPvPrevistoR { get; set; }
    public decimal? DPvVendidaR { get; set; }
    public decimal? DPvImprodutivasR { get; set; }
    public decimal? DPvO5R { get; set; }
    public decimal? DPvO2R { get; set; }
    /// <summary>
    /// These five are non-nullable, so they read 0 when unset, while every DPv member above reads
    /// null.
    /// </summary>
    public decimal DPvOSEncerradas { get; set; }
    public decimal DPvOSAndamento { get; set; }
    public decimal DPvHoraExtra { get; set; }
    public decimal DPvSaldoAtual { get; set; }
    public decimal DPvSaldoAnterior { get; set; }

}
