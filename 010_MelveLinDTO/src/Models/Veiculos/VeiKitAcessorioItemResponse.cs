/*
 * One result row: Acessorio, its DescricaoAcessorio text and a decimal ValorAcessorio.
 */
namespace MelveLin.DTO.Models.Veiculos
{
    public class VeiKitAcessorioItemResponse
    {
        public string Acessorio { get; set; }
        public string DescricaoAcessorio { get; set; }
        public decimal ValorAcessorio { get; set; }
    }
}
