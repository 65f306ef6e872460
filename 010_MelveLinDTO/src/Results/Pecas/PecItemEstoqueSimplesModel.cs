/*
 * Gives a reduced stock-item view: code, description, decimal unit value and available quantity.
 */
namespace MelveLin.DTO.Results.Pecas
{
    public class PecItemEstoqueSimplesModel
    {
        public int ItemEstoque { get; set; }

        public string ItemEstoquePub { get; set; }

        public string Descricao { get; set; }

        public decimal ValorUnitario { get; set; }

        public decimal QuantidadeDisponivel { get; set; }
    }
}
