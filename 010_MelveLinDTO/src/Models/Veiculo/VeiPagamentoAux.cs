/*
 * Wraps one nullable decimal, ValPagamento, which stays null when no payment value is given.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiPagamentoAux
    {
        public decimal? ValPagamento { get; set; }
    }
}
