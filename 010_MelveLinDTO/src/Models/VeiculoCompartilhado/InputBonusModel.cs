/*
 * Carries the company, model, vehicle and chassis values sent as input to a bonus query.
 */
namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class InputBonusModel
    {
        public int Empresa { get; set; }
        public string Modelo { get; set; }
        public string Veiculo { get; set; }
        public string Chassi { get; set; }
    }
}
