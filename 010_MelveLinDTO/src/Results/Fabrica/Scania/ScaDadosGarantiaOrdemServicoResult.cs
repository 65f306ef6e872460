/*
 * Carries a service order number with its customer code, customer name and plate.
 */
namespace MelveLin.DTO.Results.Fabrica.Scania
{
    public class ScaDadosGarantiaOrdemServicoResult
    {
        public int NroOs { get; set; }
        public int CodCliente { get; set; }
        public string NomeCliente { get; set; }
        public string Placa { get; set; }
    }
}
