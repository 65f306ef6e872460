namespace MelveLin.DTO.Models.Geral.Cadastro.Usuarios
{
    /// <summary>
    /// Menus de um usuário montados a partir da árvore de GER_MENU
    /// </summary>
    public class MenuUsuarioResultado
    {
        /// <summary>
        /// Menus liberados ao usuário, com as rotas e a aplicação de cada um
        /// </summary>
        public List<MenuUsuario> resultado { get; set; }
    }
}
