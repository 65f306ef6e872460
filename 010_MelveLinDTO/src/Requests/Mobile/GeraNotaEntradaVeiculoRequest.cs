/*
 * Requests a vehicle entry note for a service order; the vehicle value is a decimal, unlike the
 * doubles used for quotes.
 */
namespace MelveLin.DTO.Requests.Mobile
{
    public class GeraNotaEntradaVeiculoRequest
    {
        public FilialRequest Filial { get; set; }
        public string CodigoOs { get; set; }
        public int Usuario { get; set; }
        public decimal ValorVeiculo { get; set; }
    }
}
