/*
 * Extends BuscaSelRegistro with Empresa, Revenda and Cliente integer filters.
 */
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiVeiculoSelRegistro: BuscaSelRegistro
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Cliente { get; set; }
    }
}
