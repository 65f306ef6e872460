/*
 * Company and dealer, with the selected records held as one string.
 */
namespace MelveLin.DTO.Models.Pecas.Cotacao
{
    public class SelRegistroPecCotacaoModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Selecionados { get; set; }
    }
}
