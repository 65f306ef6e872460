/*
 * Three ints plus a destination string; the ints default to zero when omitted.
 */
namespace MelveLin.DTO.Requests.Geral.Menus
{
    public class CopiarMenusUsuarioFilialRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
        public string EmpresaRevendaDestino { get; set; }
    }
}
