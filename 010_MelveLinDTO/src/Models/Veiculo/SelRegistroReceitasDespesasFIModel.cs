/*
 * Holds the Empresa and Revenda codes together with a Selecionados string.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class SelRegistroReceitasDespesasFIModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string? Selecionados { get; set; }
    }
}
