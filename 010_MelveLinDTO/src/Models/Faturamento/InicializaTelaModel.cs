/*
 * Two bool flags and one text; both flags read false when unset.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class InicializaTelaModel
    {
        public bool FichaIndivVeiculoVisivel { get; set; }
        public bool NfPrestServVisivel { get; set; }
        public string NfPrestServTexto { get; set; }
    }
}
