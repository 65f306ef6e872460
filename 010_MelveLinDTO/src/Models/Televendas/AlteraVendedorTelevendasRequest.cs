/*
 * Request naming Empresa, Revenda, a Usuario code and a long Cupom number for a seller change.
 */
namespace MelveLin.DTO.Models.Televendas
{
    public class AlteraVendedorTelevendasRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
        public long Cupom { get; set; }
    }
}
