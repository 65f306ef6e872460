using MelveLin.Utils.CNPComponentes;

namespace MelveLin.DTO.Models.Oficina
{
    /// <summary>
    /// Labour-code (OFI_MAODEOBRA) selection filter for one company.
    /// </summary>
    public class OfiMaoDeObraBuscaSelRegistro : BuscaSelRegistro
    {
        public int Empresa { get; set; }
        public bool MultiplaEscolha { get; set; }
    }
}
