/*
 * Holds only three nullable LiberaAtend flags; it is a separate type from FatClienteLgpdModel,
 * since C# names are case-sensitive.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class FatClienteLGPDModel
    {
        public char? LiberaAtendBalcao { get; set; }
        public char? LiberaAtendOficina { get; set; }
        public char? LiberaAtendVeiculos { get; set; }
    }
}
