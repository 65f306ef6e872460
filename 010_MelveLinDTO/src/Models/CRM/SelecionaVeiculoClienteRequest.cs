/*
 * Names a vehicle by chassis, with the company, branch and user making the request.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class SelecionaVeiculoClienteRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
        public string Chassi { get; set; }
    }
}
