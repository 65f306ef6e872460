/*
 * Holds a company's default description and text, both of which may be null.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class DescricaoPadraoModel
    {
        public int Empresa { get; set; }
        public string? DescricaoPadrao { get; set; }
        public string? TextoPadrao { get; set; }
    }
}
