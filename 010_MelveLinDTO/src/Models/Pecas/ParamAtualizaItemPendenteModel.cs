/*
 * Input for updating a pending item on an order: keys, order, quantity and whether to commit the
 * pending item.
 */
namespace MelveLin.DTO.Models.Pecas {
    public class ParamAtualizaItemPendenteModel {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int CodigoItem { get; set; }
        public string Pedido { get; set; }
        public decimal Quantidade { get; set; }
        public bool ComprometeItemPendente { get; set; }
    }
}
