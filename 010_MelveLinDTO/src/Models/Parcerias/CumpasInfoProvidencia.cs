/*
 * Integer triple linking a client to a Cumpas seller and user.
 */
namespace MelveLin.DTO.Models.Parcerias
{
    public class CumpasInfoProvidencia
    {
        public int Cliente { get; set; }
        public int VendedorCumpas { get; set; }
        public int UsuarioCumpas { get; set; }
    }
}
