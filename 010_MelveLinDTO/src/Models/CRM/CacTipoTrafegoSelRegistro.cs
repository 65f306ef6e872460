/*
 * Carries Empresa, the SomenteAtivos and MultiplaEscolha switches, and Selecionados as one string.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class CacTipoTrafegoSelRegistro
    {
        public int Empresa { get; set; }
        public bool SomenteAtivos { get; set; }
        public bool MultiplaEscolha { get; set; }
        public string Selecionados { get; set; }
    }
}
