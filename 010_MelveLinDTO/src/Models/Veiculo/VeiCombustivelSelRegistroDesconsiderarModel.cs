/*
 * Pairs a Selecionados string with a Desconsiderar list of strings that stays null until assigned.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiCombustivelSelRegistroDesconsiderarModel
    {
        public List<string> Desconsiderar { get; set; }
        public string Selecionados { get; set; }
    }
}
