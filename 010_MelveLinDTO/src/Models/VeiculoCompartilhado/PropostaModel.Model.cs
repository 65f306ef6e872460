/*
 * Minimal proposal reference of company, Revenda and proposal code, with nullable contact and
 * client codes and a vehicle string.
 */
namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class PropostaModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int CodProposta { get; set; }
        public int? Contato { get; set; }
        public int? Cliente { get; set; }
        public string Veiculo { get; set; }
    }
}
