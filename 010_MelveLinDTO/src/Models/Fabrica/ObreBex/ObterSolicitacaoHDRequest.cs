/*
 * Selects requests by the three keys Empresa, Revenda and NroOs.
 */
namespace MelveLin.DTO.Models.Fabrica.ObreBex
{
    public class ObterSolicitacaoHDRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int NroOs { get; set; }
    }
}
