/*
 * Pairs a Combustivel code string with its description string. Neither is length-checked or
 * required.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiCombustivelResumoModel
    {
        public string Combustivel { get; set; }
        public string DesCombustivel { get; set; }
    }
}
