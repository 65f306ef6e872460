/*
 * Holds Codigo as a string, the int codes CodigoICarros and CodigoRenavam, and the text fields
 * CombPPSVw, DesCombustivel and Descricao.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiCombustivelModel
    {
        public string Codigo { get; set; }
        public int CodigoICarros { get; set; }
        public int CodigoRenavam { get; set; }
        public string CombPPSVw { get; set; }
        public string DesCombustivel { get; set; }
        public string Descricao { get; set; }
    }
}
