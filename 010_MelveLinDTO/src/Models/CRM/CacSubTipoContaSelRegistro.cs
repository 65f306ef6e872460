/*
 * Carries Empresa, an int TipoContato, a MultiplaEscolha switch and Selecionados as one string.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class CacSubTipoContaSelRegistro
    {
        public int Empresa { get; set; }
        public int TipoContato { get; set; }
        public bool MultiplaEscolha { get; set; }
        public string Selecionados { get; set; }
    }
}
