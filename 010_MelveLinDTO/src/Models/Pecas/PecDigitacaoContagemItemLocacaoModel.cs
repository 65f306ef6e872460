/*
 * Stock item for count entry with internal code, public code, description and its location data
 * nested.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class PecDigitacaoContagemItemLocacaoModel
    {
        public int Empresa { get; set; }
        public int ItemEstoque { get; set; }
        public string ItemEstoquePub { get; set; }
        public string DesItemEstoque { get; set; }
        public PecItemRevendaLocalizacoesModel Localizacoes { get; set; }
    }
}
