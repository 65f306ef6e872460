/*
 * A promo-service line tied to a work order entry, an optional request entry and a quote entry. It
 * also carries the quantity, nullable discounts, status, application date, and the inclusion and
 * sending log data.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class NorvinoPromoServicoModel : NorvinoPromoServicoBaseModel
    {
        public int Empresa { get; set; }
        public double Quantidade { get; set; }
        public double? PerDesconto { get; set; }
        public double? ValDesconto { get; set; }
        public long? IdLogInclusao { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public int Servico { get; set; }
        public int? NroSolicitacao { get; set; }
        public int? NroLancamentoSol { get; set; }
        public string Status { get; set; }
        public DateTime? DtaAplicacao { get; set; }
        public int? Sequencia { get; set; }
        public int NroOs { get; set; }
        public int NroLancamentoOs { get; set; }
        public DateTime DtaAtualizacao { get; set; }
        public int NroOrcamento { get; set; }
        public int NroLancamentoOrc { get; set; }
        public DateTime DtaEnvio { get; set; }
        public int IdLogEnvio { get; set; }
        public string Transacao { get; set; }
        /// <summary>
        /// This Id redeclares the base Id and hides it, so a value set through a
        /// NorvinoPromoServicoBaseModel reference is separate from the one read through this type.
        /// </summary>
        public long Id { get; set; }
    }
}
