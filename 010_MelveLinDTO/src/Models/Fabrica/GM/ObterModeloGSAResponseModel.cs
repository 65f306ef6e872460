/*
 * One model search result, with an integer year and code and a text description and type.
 */
namespace MelveLin.DTO.Models.Fabrica.GM
{
    public class ObterModeloGSAResponseModel
    {
        public int AnoModelo { get; set; }
        public int CodigoGSA { get; set; }
        public string DescricaoModelo { get; set; }
        public string TipoModelo { get; set; }
    }
}
