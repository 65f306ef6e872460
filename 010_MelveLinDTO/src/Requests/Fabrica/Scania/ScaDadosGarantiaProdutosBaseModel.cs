/*
 * Key type holding only the long IdGarantiaProduto of a product entry.
 */
namespace MelveLin.DTO.Requests.Fabrica.Scania
{
    public class ScaDadosGarantiaProdutosBaseModel
    {
        public long IdGarantiaProduto { get; set; }
    }
}
