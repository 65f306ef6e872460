/*
 * Pairs an int PrincipalUsuario with its DesPrincipalUsuario text.
 */
namespace MelveLin.DTO.Models.CRM.Compartilhado
{
    public class PrincipalUsuarioModel
    {
        public int PrincipalUsuario { get; set; }
        public string DesPrincipalUsuario { get; set; }
    }
}
