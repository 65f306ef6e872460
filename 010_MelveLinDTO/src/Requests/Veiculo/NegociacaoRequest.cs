/*
 * Groups Empresa, Revenda, Proposta and Pedido numbers with Veiculo and Chassi strings; no field
 * carries a validation attribute.
 */
namespace MelveLin.DTO.Requests.Veiculo
{
    public class NegociacaoRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Proposta { get; set; }
        public string Veiculo { get; set; }
        public int Pedido { get; set; }
        public string Chassi { get; set; }

    }
}
