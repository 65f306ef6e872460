/*
 * Reads and writes per-user notification flags in the JUN_NOTIFICACOES_USUARIO table through the
 * DbContext inherited from BaseModulo. Each method builds one SQL statement, hands it with a
 * parameter object and an optional transaction to DbContext, and either returns mapped models or
 * turns the affected-row count into a fixed status message. ObterListaUsuarioANotificar chooses
 * which flag column to filter on from the notification type, then joins the user and user-dealer
 * tables to list users of one empresa and revenda who have that flag set. The methods share no
 * state besides the context, so callers passing the same transaction can group several calls into
 * one unit of work.
 */
using MelveLin.DTO.Models.Recapagem;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using System.Data.Common;

namespace MelveLin.Recapagem.Modulos
{
    public class JunNotificacoesUsuarioModulo : BaseModulo
    {
        /// <summary>
        /// Chains to the context overload with a null context, so the queries below run on whatever
        /// DbContext BaseModulo exposes in that case.
        /// </summary>
        public JunNotificacoesUsuarioModulo() : this((IMelveLinDbContext)null)
        {
        }

        public JunNotificacoesUsuarioModulo(IMelveLinDbContext _dbContext) : base(_dbContext)
        {
        }

        #region Métodos públicos de recuperação de dados

        /// <summary>
        /// Returns every row with no filter; the empty anonymous object is passed because the
        /// statement has no bind variables.
        /// </summary>
        public List<JunNotificacoesUsuarioModel> ObterListaJunNotificacoesUsuario(DbTransaction transaction = null)
        {
            // The column aliases match the model's property names so each row maps onto a
            // JunNotificacoesUsuarioModel.
            string comandoSQL = @"SELECT USUARIO Usuario,
                               NOT_CRIAR_OS NotCriarOs,
                               NOT_ALTERAR_OS NotAlterarOs,
                               NOT_CRIAR_CLIENTE NotCriarCliente,
                               NOT_ALTERAR_CLIENTE NotAlterarCliente,
                               NOT_NOTAS_RECEPCAO NotNotasRecepcao,
                               NOT_NOTAS_DEVOLUCAO NotNotasDevolucao
                          FROM JUN_NOTIFICACOES_USUARIO ";

            return DbContext.ObterLista<JunNotificacoesUsuarioModel>(comandoSQL, new { }, transaction: transaction);
        }

        public JunNotificacoesUsuarioModel ObterRegistroJunNotificacoesUsuario(JunNotificacoesUsuarioBaseModel identificadorRegistro, DbTransaction transaction = null)
        {
            string comandoSQL = @"SELECT USUARIO Usuario,
                               NOT_CRIAR_OS NotCriarOs,
                               NOT_ALTERAR_OS NotAlterarOs,
                               NOT_CRIAR_CLIENTE NotCriarCliente,
                               NOT_ALTERAR_CLIENTE NotAlterarCliente,
                               NOT_NOTAS_RECEPCAO NotNotasRecepcao,
                               NOT_NOTAS_DEVOLUCAO NotNotasDevolucao
                          FROM JUN_NOTIFICACOES_USUARIO
                         WHERE USUARIO = :Usuario";

            // The :Usuario bind variable is read from the identificadorRegistro object, so only
            // its Usuario value affects which row comes back.
            return DbContext.Obter<JunNotificacoesUsuarioModel>(comandoSQL, identificadorRegistro, transaction: transaction);
        }

        /// <summary>
        /// Lists the users to notify for one event type, limited to users linked to the given
        /// empresa and revenda in GER_USUARIO_REVENDA.
        /// </summary>
        public List<JunNotificacoesUsuarioBaseModel> ObterListaUsuarioANotificar(int empresa,
                                                                                  int revenda,
                                                                                  TipoNotificacao tipoNotificacao,
                                                                                  DbTransaction transaction = null)
        {
            // Maps each notification type to its flag column; any other value gives an empty
            // string, which the guard below turns into a null result.
            string campoNotificacao = tipoNotificacao switch
            {
                TipoNotificacao.CriarOS => "JNU.NOT_CRIAR_OS",
                TipoNotificacao.AlterarOS => "JNU.NOT_ALTERAR_OS",
                TipoNotificacao.CriarCliente => "JNU.NOT_CRIAR_CLIENTE",
                TipoNotificacao.AlterarCliente => "JNU.NOT_ALTERAR_CLIENTE",
                TipoNotificacao.NotasRecepcao => "JNU.NOT_NOTAS_RECEPCAO",
                TipoNotificacao.NotasDevolucao => "JNU.NOT_NOTAS_DEVOLUCAO",
                _ => ""
            };

            // The integers and the column name are written straight into the text, e.g. empresa 1,
            // revenda 3 and CriarOS give "WHERE GUR.EMPRESA = 1 AND GUR.REVENDA = 3 AND
            // JNU.NOT_CRIAR_OS = 'S'", so a flag counts as enabled only when it holds 'S'.
            string comandoSQL = $@"SELECT JNU.USUARIO Usuario
                           FROM GER_USUARIO GU
                           JOIN JUN_NOTIFICACOES_USUARIO JNU on (JNU.USUARIO = GU.USUARIO)
                           JOIN GER_USUARIO_REVENDA GUR on (GUR.USUARIO = JNU.USUARIO)
                          WHERE GUR.EMPRESA = {empresa}
                            AND GUR.REVENDA = {revenda}
                            AND {campoNotificacao} = 'S'";

            // The text is built before this check, but for an unmapped type it would end in "AND
            // = 'S'"; returning here keeps it from running, and callers get null rather than an
            // empty list.
            if (string.IsNullOrEmpty(campoNotificacao))
                return null;

            return DbContext.ObterLista<JunNotificacoesUsuarioBaseModel>(comandoSQL, new { }, transaction: transaction);
        }

        #endregion

        #region Métodos públicos para execução de Inserts

        public string CriaRegistroJunNotificacoesUsuario(JunNotificacoesUsuarioModel registro, DbTransaction transaction = null)
        {
            string comandoSQL = @"INSERT INTO JUN_NOTIFICACOES_USUARIO (USUARIO,
                                                              NOT_CRIAR_OS,
                                                              NOT_ALTERAR_OS,
                                                              NOT_CRIAR_CLIENTE,
                                                              NOT_ALTERAR_CLIENTE,
                                                              NOT_NOTAS_RECEPCAO,
                                                              NOT_NOTAS_DEVOLUCAO)
                                                      VALUES (:Usuario,
                                                              :NotCriarOs,
                                                              :NotAlterarOs,
                                                              :NotCriarCliente,
                                                              :NotAlterarCliente,
                                                              :NotNotasRecepcao,
                                                              :NotNotasDevolucao)";

            // Column values are bound by name from the registro properties matching each
            // colon-prefixed placeholder.
            int numeroReg = DbContext.Execute(comandoSQL, registro, transaction: transaction);

            // Zero or fewer affected rows is reported as a message, not an exception, so callers
            // must compare the returned text to detect failure.
            if (numeroReg <= 0)
                return "Nenhum registro foi gravado";

            return "Registro gravado com sucesso";
        }

        #endregion

        #region Métodos públicos para execução de Updates

        public string AlteraRegistroJunNotificacoesUsuario(JunNotificacoesUsuarioModel registro, JunNotificacoesUsuarioBaseModel identificadorRegistro, DbTransaction transaction = null)
        {
            // USUARIO is itself in the SET list while the row is found by :OriginalUsuario, so an
            // update can also move the flags to a different user key.
            string comandoSQL = @"UPDATE JUN_NOTIFICACOES_USUARIO SET USUARIO = :Usuario,
                                                            NOT_CRIAR_OS = :NotCriarOs,
                                                            NOT_ALTERAR_OS = :NotAlterarOs,
                                                            NOT_CRIAR_CLIENTE = :NotCriarCliente,
                                                            NOT_ALTERAR_CLIENTE = :NotAlterarCliente,
                                                            NOT_NOTAS_RECEPCAO = :NotNotasRecepcao,
                                                            NOT_NOTAS_DEVOLUCAO = :NotNotasDevolucao
                         WHERE USUARIO = :OriginalUsuario";

            // The parameter object built from both arguments supplies the new values and the
            // original key in one object for the named bind variables.
            int numeroReg = DbContext.Execute(comandoSQL, new JunNotificacoesUsuarioUpdateModel(registro, identificadorRegistro), transaction: transaction);

            if (numeroReg <= 0)
                return "Nenhum registro foi atualizado";

            return "Registro atualizado com sucesso";
        }

        #endregion

        #region Métodos públicos para execução de Deletes

        /// <summary>
        /// Takes the bare user number rather than a model and wraps it in an anonymous object whose
        /// Usuario property feeds :Usuario.
        /// </summary>
        public string DeletaRegistroJunNotificacoesUsuario(int usuario, DbTransaction transaction = null)
        {
            string comandoSQL = @"DELETE FROM JUN_NOTIFICACOES_USUARIO
                         WHERE USUARIO = :Usuario";

            int numeroReg = DbContext.Execute(comandoSQL, new { Usuario = usuario }, transaction: transaction);

            // A missing user deletes nothing and yields this message instead of an error.
            if (numeroReg <= 0)
                return "Nenhum registro foi excluído";

            return "Registro excluído com sucesso";
        }

        #endregion
    }
}
