/*
 * Holds a user's name, email and document, all as strings.
 */
namespace MelveLin.DTO.Models.Geral.Cadastro.Usuarios
{
    public class DadosUsuarioToken
    {
        public string UserName { get; set; }
        public string UserEmail { get; set; }
        public string UserDocument { get; set; }
    }
}
