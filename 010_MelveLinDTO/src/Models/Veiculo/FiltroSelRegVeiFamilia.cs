/*
 * Filter inputs for a family record selection: Empresa, NomeMarca, NovoUsado and a Selecionados
 * string, with no validation.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class FiltroSelRegVeiFamilia
    {
        public string Empresa { get; set; }

        public string NomeMarca { get; set; }

        public int NovoUsado { get; set; }

        public string Selecionados { get; set; }
    }
}
