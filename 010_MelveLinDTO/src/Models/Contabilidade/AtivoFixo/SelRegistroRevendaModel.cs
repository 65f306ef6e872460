/*
 * Adds Empresa, Revenda and Usuario integers to the members inherited from BuscaSelRegistro.
 */
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.DTO.Models.Contabilidade.AtivoFixo
{
    public class SelRegistroRevendaModel : BuscaSelRegistro
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
    }
}
