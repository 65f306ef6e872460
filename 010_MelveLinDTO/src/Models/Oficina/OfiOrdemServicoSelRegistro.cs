/*
 * Adds Empresa, Revenda and Cliente as selection criteria on top of BuscaSelRegistro.
 */
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiOrdemServicoSelRegistro : BuscaSelRegistro
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Cliente { get; set; }
    }
}
