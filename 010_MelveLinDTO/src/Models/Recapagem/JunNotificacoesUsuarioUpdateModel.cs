namespace MelveLin.DTO.Models.Recapagem
{
    /// <summary>
    /// Parameters of an UPDATE of JUN_NOTIFICACOES_USUARIO: the new values (registro) under their own names and the key of
    /// the row to change (identificadorRegistro) as Original*.
    /// </summary>
    public class JunNotificacoesUsuarioUpdateModel : JunNotificacoesUsuarioModel
    {
        public int OriginalUsuario { get; set; }

        public JunNotificacoesUsuarioUpdateModel()
        {
        }

        public JunNotificacoesUsuarioUpdateModel(JunNotificacoesUsuarioModel registro, JunNotificacoesUsuarioBaseModel identificadorRegistro)
        {
            OriginalUsuario = identificadorRegistro.Usuario;

            Usuario = registro.Usuario;
            NotAlterarCliente = registro.NotAlterarCliente;
            NotAlterarOs = registro.NotAlterarOs;
            NotCriarCliente = registro.NotCriarCliente;
            NotCriarOs = registro.NotCriarOs;
            NotNotasDevolucao = registro.NotNotasDevolucao;
            NotNotasRecepcao = registro.NotNotasRecepcao;
        }
    }
}
