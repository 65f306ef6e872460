/*
 * Data shapes for a mechanic hours report: ImprimeFamoRequest inherits InfoRevendaModel and holds
 * a title, a list of DadosMecanicoImpressao, one TotalOs block and a list of ResumoTipoServico
 * rows. Each DadosMecanicoImpressao wraps its own DadoFamo rows together with hour totals and
 * coefficient fields. BuscaDadoMecanico repeats the DadoFamo fields and adds company, date,
 * sequence and status columns. The nullable context is disabled here, so the compiler raises no
 * nullable warnings for the reference-type properties.
 */
using Beltaro.Automotivo.Relatorios.DTO.Model;

#nullable disable

namespace Beltaro.Automotivo.Relatorios.DTO.Requests
{
    public class ImprimeFamoRequest : InfoRevendaModel
    {
        public string? Titulo { get; set; }

        /// <summary>
        /// Not initialised, so it stays null until a list is assigned.
        /// </summary>
        public IList<DadosMecanicoImpressao> InfoImpressao { get; set; }
        public TotalOs? TotalInfo { get; set; }
        public IList<ResumoTipoServico> ResumoTipoServico { get; set; }
    }

    /// <summary>
    /// Every amount is a nullable decimal, so an absent figure stays null instead of reading as
    /// zero.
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
    /// Carries the TipoServico and hour fields of DadoFamo without the Mecanico, NomeMecanico,
    /// TipoServicoOS and Produtivo columns.
    /// </summary>
    public class ResumoTipoServico
    {
        public string? TipoServico { get; set; }
        public string? DesTiposervico { get; set; }
        public decimal? HoraReal { get; set; }
        public decimal? HoraCobrada { get; set; }
        public decimal? HoraPadrao { get; set; }
    }

    public class DadoFamo
    {
        public string TipoServico { get; set; }
        public string DesTiposervico { get; set; }
        public decimal? HoraReal { get; set; }
        public decimal? HoraPadrao { get; set; }
        public decimal? HoraCobrada { get; set; }
        public int? Mecanico { get; set; }
        public string NomeMecanico { get; set; }
        /// <summary>
        /// Single-character codes stored as nullable char, which stay null when no code is
        /// supplied.
        /// </summary>
        public char? TipoServicoOS { get; set; }
        public char? Produtivo { get; set; }
    }

    public class DadosMecanicoImpressao
    {
        /// <summary>
        /// Plain bool, so it defaults to false when not set.
        /// </summary>
        public bool Resumo { get; set; }
        public IList<DadoFamo> InfoListaServicoMecanico { get; set; }

        public decimal? DPvGarantiaRevisao { get; set; }
        public decimal? DPvProdutivasExternas { get; set; }
        public decimal? DPvProdutivasInternas { get; set; }
        public decimal? DPvPerdidas { get; set; }
        public decimal? DPvPrevisto { get; set; }
        public decimal? DPvVendida { get; set; }
        public decimal? DPvImprodutivas { get; set; }
        public decimal? DPvO5 { get; set; }
        public decimal? DPvO2 { get; set; }

        public decimal? TotalHorasProdutivasExternas { get; set; }
        public decimal? TotalHorasGarantiaRevisao { get; set; }
        public decimal? TotalHorasProdutivqasInternas { get; set; }
        public decimal? TotalHorasProdutivas { get; set; }
        public decimal? TotalHorasImprodutivas { get; set; }
        public decimal? TotalHorasPerdidas { get; set; }
        public decimal? TotalTeorico { get; set; }
        public decimal? TotalPrevisto { get; set; }
        public decimal? TotalVendidas { get; set; }
        public decimal? TotalPresenca { get; set; }

        /// <summary>
        /// Unlike the nullable hour totals above, the Coe fields are non-nullable decimals and read
        /// 0 when never assigned.
        /// </summary>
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
    /// Row shape in which every field is nullable, including the value types, so any column may be
    /// missing.
    /// </summary>
    public class BuscaDadoMecanico
    {
        public int? Empresa { get; set; }
        public int? Revenda { get; set; }
        public int? Mecanico { get; set; }
        public string? NomeMecanico { get; set; }
        public string? TipoServico { get; set; }
        public string? DesTiposervico { get; set; }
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
}
