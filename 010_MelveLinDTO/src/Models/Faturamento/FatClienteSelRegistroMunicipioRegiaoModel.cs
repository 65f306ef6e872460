/*
 * Holds a Regiao, the Selecionados string and whether several items may be chosen.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class FatClienteSelRegistroMunicipioRegiaoModel
    {
        public bool MultiplaEscolha { get; set; }
        public string Selecionados { get; set; }
        public string Regiao { get; set; }
    }
}
