/*
 * Carries four ints with no validation, so any omitted value arrives as zero.
 */
namespace MelveLin.DTO.Requests.Geral.Menus
{
    public class CopiarMenusGrupoParaUsuarioRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Grupo { get; set; }
        public int UsuarioDestino { get; set; }
    }
}
