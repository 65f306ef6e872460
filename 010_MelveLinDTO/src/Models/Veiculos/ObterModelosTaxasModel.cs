/*
 * Pairs an int CodigoModelo with its DescricaoModelo text.
 */
namespace MelveLin.DTO.Models.Veiculos
{
    public class ObterModelosTaxasModel
    {
        public int CodigoModelo { get; set; }
        public string DescricaoModelo { get; set; }
    }
}
