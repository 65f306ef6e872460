/*
 * Defines shared line fields for quantity, unit price, discounts and identifiers. One subclass
 * adds ItemEstoque and Ordem, and another adds Servico, so code can handle either kind through the
 * base type.
 */
namespace MelveLin.DTO.Models.BeltaroPromo.Motor
{
    /// <summary>
    /// Line fields the engine's discount is applied to; DescontoBeltaroPromo is null when the
    /// engine gave none.
    /// </summary>
    public class BeltaroPromoPecaAtendimentoModel
    {
        public double Quantidade { get; set; }
        public double ValorUnitario { get; set; }
        public double Desconto { get; set; }
        public double? DescontoBeltaroPromo { get; set; }
        /// <summary>
        /// PerDesconto is stored alongside Desconto rather than derived from it, so the two can
        /// disagree unless the code that sets them keeps them in step.
        /// </summary>
        public double PerDesconto { get; set; }
        public long Id { get; set; }
        public int Sequencia { get; set; }
        public int? NroSolicitacao { get; set; }
        public int? NroLancamento { get; set; }
    }

    public class BeltaroPromoPecaAtendimentoPecaModel : BeltaroPromoPecaAtendimentoModel
    {
        public int ItemEstoque { get; set; }
        public int? Ordem { get; set; }
    }

    public class BeltaroPromoPecaAtendimentoServicoModel : BeltaroPromoPecaAtendimentoModel
    {
        public int Servico { get; set; }
    }
}
