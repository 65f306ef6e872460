/*
 * Carries three ints, Empresa, Revenda and Usuario, each reading 0 when unset.
 */
namespace MelveLin.DTO.Models.Fabrica.VW
{
    public class SelRegistroVwPedidoTerceiroModel
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public int Usuario { get; set; }

    }

}
