namespace MelveLin.DTO.Models.Geral.Cadastro.Usuarios
{
    /// <summary>
    /// Classe para menus de usuario
    /// </summary>
    public class MenuUsuario
    {

        /// <summary>
        /// Construtor Default
        /// </summary>
        public MenuUsuario()
        {
        }

        /// <summary>
        /// Utilizando construtor definido
        /// </summary>
        /// <param name="menu"></param>
        /// <param name="menuPai"></param>
        /// <param name="desMenu"></param>
        /// <param name="rota"></param>
        /// <param name="aplicacao"></param>
        public MenuUsuario(string menu, string menuPai, string desMenu, string rota, string aplicacao = "MelveLinPrincipal") {
            // When aplicacao is omitted it defaults to "MelveLinPrincipal"; passing null overrides
            // it with null.
            this.menu = menu;
            this.menuPai = menuPai;
            this.desMenu = desMenu;
            this.rota = rota;
            this.aplicacao = aplicacao;
        }

        /// <summary>
        /// Codigo do menu
        /// </summary>
        public string menu { get; set; }
        /// <summary>
        /// Menu Pai
        /// </summary>
        public string menuPai { get; set; }
        /// <summary>
        /// Descrição do menu
        /// </summary>
        public string desMenu { get; set; }
        /// <summary>
        /// Rota do menu
        /// </summary>
        public string rota { get; set; }
        /// <summary>
        /// Aplicação
        /// </summary>
        public string aplicacao { get; set; }
    }
}
