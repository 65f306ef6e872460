/*
 * Returns an int Revenda with its RazaoSocial, tied to a Bonus within an Empresa.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiResultInsereRevendasModel
    {
        public int Revenda { get; set; }
        public string Bonus { get; set; }
        public int Empresa { get; set; }
        public string RazaoSocial { get; set; }
    }
}
