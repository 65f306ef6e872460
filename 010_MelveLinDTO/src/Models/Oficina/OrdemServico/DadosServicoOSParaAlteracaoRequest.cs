/*
 * Defines four models for changing a service line. DadosServicoOSParaAlteracaoRequest carries the
 * editable values. UpdateManutencaoServicoOsModel inherits all of them and adds four Original*
 * keys. AlteraLancamentoSolicitacaoServicoModel and AlteraQuantidadeServicoModel repeat those four
 * keys but stand alone. They carry only a solicitation link or a new Quantidade.
 */
namespace MelveLin.DTO.Models.Oficina.OrdemServico
{
    public class DadosServicoOSParaAlteracaoRequest
    {
        public int NroLancamento { get; set; }
        public int? Mecanico { get; set; }
        public int? Kit { get; set; }
        public int? TipoRequisicao { get; set; }
        public int? CodigoTributacao { get; set; }
        /// <summary>
        /// Quantidade and ValorServico are non-nullable decimals, so they read 0 when not sent.
        /// ValorUnitario and both discounts may be null.
        /// </summary>
        public decimal Quantidade { get; set; }
        public decimal ValorServico { get; set; }
        public decimal? ValorUnitario { get; set; }
        public decimal? PerDesconto { get; set; }
        public decimal? ValDesconto { get; set; }
        /// <summary>
        /// Situacao is a non-nullable char, so it defaults to '\0' when not set.
        /// </summary>
        public char Situacao { get; set; }
        public char? Corretivo { get; set; }
        public string? MaoDeObra { get; set; }
        public string? ModeloServico { get; set; }
        public string? Engenharia { get; set; }
        public string? AdicionalServico { get; set; }
        public string? Descricao { get; set; }
        public string? ObsMecanico { get; set; }
        public string? Observacao { get; set; }
        public string? TipoServicoOs { get; set; }
        public DateTime? DtaInicioServico { get; set; }
    }
    /// <summary>
    /// Inheritance means that any property added to DadosServicoOSParaAlteracaoRequest also appears
    /// in this model.
    /// </summary>
    public class UpdateManutencaoServicoOsModel : DadosServicoOSParaAlteracaoRequest
    {
        public int OriginalEmpresa { get; set; }
        public int OriginalRevenda { get; set; }
        public int OriginalNroOs { get; set; }
        public int OriginalNroLancamento { get; set; }
    }
    /// <summary>
    /// This model does not inherit the base class, so it carries none of the service values. It has
    /// only the Original* keys and NroSolicitacao plus NroLancamentoSol.
    /// </summary>
    public class AlteraLancamentoSolicitacaoServicoModel
    {
        public int OriginalEmpresa { get; set; }
        public int OriginalRevenda { get; set; }
        public int OriginalNroOs { get; set; }
        public int OriginalNroLancamento { get; set; }
        public int NroSolicitacao { get; set; }
        public int NroLancamentoSol { get; set; }
    }
    /// <summary>
    /// Quantidade is the only value besides the four Original* keys.
    /// </summary>
    public class AlteraQuantidadeServicoModel
    {
        public decimal Quantidade { get; set; }
        public int OriginalEmpresa { get; set; }
        public int OriginalRevenda { get; set; }
        public int OriginalNroOs { get; set; }
        public int OriginalNroLancamento { get; set; }
    }
}
