/*
 * Gathers what one BeltaroPromo Motor call may need: the Empresa and Revenda keys, Contato,
 * Usuario, and optional parts such as a Peca or Servico item, Cartao, Cupom, Pagamento and a
 * selected option. The nullable ints can stay null when a call has no order or solicitation, while
 * the plain ints fall back to 0.
 */
using MelveLin.DTO.Models.BeltaroPromo.Motor;

namespace MelveLin.DTO.Requests.BeltaroPromo.Motor
{
    public class BeltaroPromoBaseRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int CodigoOrigem { get; set; }
        public long Contato { get; set; }
        public BeltaroPromoItemModel Peca { get; set; }
        public int Usuario { get; set; }
        public bool Devolucao { get; set; }
        public int? NroSolicitacao { get; set; }
        public bool InitTck { get; set; }
        public int? NroLancamentoSol { get; set; }
        public string TipoServicoOS { get; set; }
        public int? OrdemSel { get; set; }
        public BeltaroPromoItemModel Servico { get; set; }
        public int? NroOs { get; set; }
        public int? Cliente { get; set; }
        public BeltaroPromoCartaoModel Cartao { get; set; }
        public int? Ordem { get; set; }
        public int? ItemSel { get; set; }
        public BeltaroPromoCupomModel Cupom { get; set; }
        public BeltaroPromoItemOpcaoModel OpcaoSelecionada { get; set; }
        public BeltaroPromoPagamentoModel Pagamento { get; set; }
        public string MapVersion { get; set; }
        public int NroLancamentoOs { get; set; }
        /// <summary>
        /// DataOperacao is nullable, so an absent date stays null instead of DateTime.MinValue.
        /// </summary>
        public DateTime? DataOperacao { get; set; }
    }
}
