/*
 * Holds one Partnet order line: an order id, a sequence and NumeroDn, plus the requested, BO,
 * attended and selection quantities, which are all nullable integers.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class PecaAlocacoesPartnetModel
    {
        public string Pedido { get; set; }

        public int Sequencia { get; set; }

        public string NumeroDn { get; set; }

        public int? QuantidadePedida { get; set; }

        public int? QuantidadeBo { get; set; }

        public int? QuantidadeAtendida { get; set; }

        public int? QuantidadeSelecao { get; set; }
    }
}
