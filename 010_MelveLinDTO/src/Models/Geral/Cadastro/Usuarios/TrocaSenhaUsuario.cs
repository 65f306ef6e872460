namespace MelveLin.DTO.Models.Geral.Cadastro.Usuarios
{
    /// <summary>
    /// Classe para trocar senha de usuário
    /// </summary>
    public class TrocaSenhaUsuario
    {
        /// <summary>
        /// Usuario Logado
        /// </summary>
        public int usuarioLogado { get; set; }
        /// <summary>
        /// Codigo da Empresa
        /// </summary>
        public int empresa { get; set; }

        /// <summary>
        /// Codigo da Revenda
        /// </summary>
        public int revenda { get; set; }

        /// <summary>
        /// Nova Senha
        /// </summary>
        public string NovaSenha { get; set; }

        /// <summary>
        /// Confirmação da senha
        /// </summary>
        public string NovaSenhaConf { get; set; }

    }
}
