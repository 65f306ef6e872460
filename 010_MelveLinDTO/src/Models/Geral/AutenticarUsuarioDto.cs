namespace MelveLin.DTO.Models.Geral
{
    /// <summary>
    /// Body of the Humanus token request (Autenticacao/Autenticacao/Token): the alias of the
    /// Humanus base and the user's credentials.
    /// </summary>
    public class AutenticarUsuarioDto
    {
        public AutenticarUsuarioDto(string aliasName, string userName, string password)
        {
            AliasName = aliasName;
            UserName = userName;
            Password = password;
        }

        public string AliasName { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
    }
}
