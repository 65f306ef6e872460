/*
 * Adds a proposal, a vehicle and a double Valor to the inherited Empresa and Revenda.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class RequestVendaFibModel : RequestBaseModel
    {
        public int Proposta { get; set; }
        public string Veiculo { get; set; }
        public double Valor { get; set; }
    }
}
