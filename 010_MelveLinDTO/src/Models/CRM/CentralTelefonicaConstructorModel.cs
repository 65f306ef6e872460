/*
 * Holds three ints: Empresa, Revenda and UsuarioVendedor.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class CentralTelefonicaConstructorModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int UsuarioVendedor { get; set; }
    }
}
