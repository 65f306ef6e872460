/*
 * Identifies one vehicle plus a combined EmpresaRevenda string for the OutrasDespesas lookup.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class ConsultaVeiculoOutrasDespesasRequest
    {
        public string Veiculo { get; set; }
        public string EmpresaRevenda { get; set; }
    }
}
