/*
 * A public item code with an optional ordered quantity.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class QuantidadeEstoqueModel
    {
        public string ItemEstoquePub { get; set; }
        public int? QtdePedida { get; set; }
    }
}
