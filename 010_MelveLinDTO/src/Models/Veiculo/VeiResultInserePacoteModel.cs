/*
 * Returns a Pacote with its DesPacote description, tied to a Bonus within an Empresa.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiResultInserePacoteModel
    {
        public string Pacote { get; set; }
        public string Bonus { get; set; }
        public string DesPacote { get; set; }
        public int Empresa { get; set; }
    }
}
