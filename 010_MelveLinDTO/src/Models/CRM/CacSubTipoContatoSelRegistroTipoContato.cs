/*
 * Carries Empresa, a string TipoContato, a MultiplaEscolha switch and Selecionados as one string.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class CacSubTipoContatoSelRegistroTipoContato
    {
        public int Empresa { get; set; }
        public string TipoContato { get; set; }
        public bool MultiplaEscolha { get; set; }
        public string Selecionados { get; set; }
    }
}
