/*
 * Company and dealership scope plus one string that holds the selected entries.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class RequestSelRegistroToy
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Selecionados { get; set; }
    }
}
