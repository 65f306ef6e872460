/*
 * Adds the DesFornecedor text and the double ValMinimoPedido to the key.
 */
namespace MelveLin.DTO.Models.Fabrica.Ford
{
    public class ForFornecedorModel : ForFornecedorBaseModel
    {
        public string DesFornecedor { get; set; }
        public double ValMinimoPedido { get; set; }
    }
}
