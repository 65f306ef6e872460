/*
 * Holds a user's integer code together with a login and a name.
 */
namespace MelveLin.DTO.Models.Geral.Cadastro.Usuarios
{
    public class BuscaUsuario
    {
        public int Usuario { get; set; }
        public string Login { get; set; }
        public string Nome { get; set; }
    }
}
