namespace MelveLin
{
    /// <summary>
    /// Texts shown to the user, grouped by screen.
    /// </summary>
    public static class Traducao
    {
        public static class GeralMensagens
        {
            /// <summary>
            /// {0}: what was inserted.
            /// </summary>
            public const string ObjetoInseridoComSucesso = "{0} inserido(a) com sucesso!";

            public const string LogAcessoMenus = "Log de acesso aos menus";
        }

        public static class VeiVendaVeiculos
        {
            public const string MensagemIndicadorPresencaDeveriaSerInformado = "O indicador de presença deve ser informado.";
        }
    }
}
