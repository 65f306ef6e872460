/*
 * Defines the row and percentage shapes used in payment recording. The base row holds NroOs,
 * TipoServicoOs, Condicao, NroDias, a double Percentual and SolicitacoesOs. Two subclasses add
 * decimal value fields, and a separate class holds decimal percentages.
 */
namespace MelveLin.DTO.Models.Oficina.Services
{
    public class GravaFormaPagtoRegistroBaseModel
    {
        public int NroOs { get; set; }
        public string TipoServicoOs { get; set; }
        public int Condicao { get; set; }
        public int NroDias { get; set; }
        public double Percentual { get; set; }
        public string SolicitacoesOs { get; set; }
    }

    /// <summary>
    /// Extends the base row with two decimal values, ValorG and ValorZ.
    /// </summary>
    public class GravaFormaPagtoRegistroZModel : GravaFormaPagtoRegistroBaseModel
    {
        public decimal ValorG { get; set; }
        public decimal ValorZ { get; set; }
    };

    /// <summary>
    /// Extends the base row with the single decimal ValorP.
    /// </summary>
    public class GravaFormaPagtoRegistroPModel : GravaFormaPagtoRegistroBaseModel
    {
        public decimal ValorP { get; set; }
    };

    /// <summary>
    /// Does not derive from the base row. It holds one decimal per category named in its members,
    /// while the base row's Percentual stays a double.
    /// </summary>
    public class GravaFormaPagtoPercentuaisModel
    {
        public decimal PerPecasPN { get; set; }
        public decimal PerPecasST { get; set; }
        public decimal PerServicos { get; set; }
        public decimal PerReposicaoPN { get; set; }
        public decimal PerReposicaoST { get; set; }
        public decimal PerReembolsoPN { get; set; }
        public decimal PerReembolsoST { get; set; }
    }
}
