/*
 * Describes one Dsh supplier: a code, a description and an optional minimum order value.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class PecaFornecedorDshModel
    {
        public string Codigo { get; set; }

        public string Descricao { get; set; }

        public double? ValorMinimoPedido { get; set; }
    }
}
