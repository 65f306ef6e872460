using MelveLin.Utils.CNPComponentes;

namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// Pick-list filter of a company's records; Selecionados comes from BuscaSelRegistro, so the
    /// same body also serves the pickers that take a BuscaSelRegistro.
    /// </summary>
    public class CacFormaContatoSelRegistro : BuscaSelRegistro
    {
        public int Empresa { get; set; }
    }
}
