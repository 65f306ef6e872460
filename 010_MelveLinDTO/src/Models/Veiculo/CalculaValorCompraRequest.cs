/*
 * Two nullable amounts sent to compute a vehicle's purchase value.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class CalculaValorCompraRequest
    {
        public decimal? ValPresenteVenda { get; set; }
        public decimal? ValComissaoConcessionaria { get; set; }
    }
}
