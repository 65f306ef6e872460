namespace MelveLin.DTO.Models.Geral.Cadastro.Usuarios
{
    /// <summary>
    /// Classe para Validar Força da Senha
    /// </summary>
    public class ValidaForcaSenha
    {
        /// <summary>
        /// Senha
        /// </summary>
        public string senha { get; set; }
    }
}
