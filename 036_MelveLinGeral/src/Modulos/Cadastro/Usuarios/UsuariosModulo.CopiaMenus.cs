/*
 * Copies one user's GER_USUARIO_MENU and GER_USUARIO_REVENDA rows, and optionally
 * GER_FUNCAO_USUARIO rows, onto another user, limited to the EMPRESA/REVENDA pairs chosen in
 * empRev and run inside a single transaction. When sobrescrever is not "S" it merges, inserting
 * only the rows the destination lacks. When it is "S" it replaces the destination's rows for the
 * chosen pairs, and revPadrao decides how the PADRAO flag is rebuilt. Each statement gets its
 * filter fragment and bind values from CNPUtils.GetSqlInClauseEmpresaRevenda, which is called
 * again for each statement because the column alias changes.
 */
using System.Linq;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;


namespace MelveLin.Geral.Modulos.Cadastro.Usuarios
{
    public partial class UsuariosModulo : BaseModulo
    {
        #region Métodos
        /// <summary>
        /// perguntaUsuarioNaoPossuiRevendaPadraoConfigurada carries the caller's answer to the
        /// confirmation dialog raised below: null or empty means not yet asked, "N" means cancel,
        /// and any other value means continue.
        /// </summary>
        public void CopiaMenus(int usuOrigem, int usuDestino, int revPadrao, string empRev, string sobrescrever, bool copiaFuncoes, string perguntaUsuarioNaoPossuiRevendaPadraoConfigurada = null)
        {
            int empresaRevendaPadraoVigente = 0;
            int revendaRevendaPadraoVigente = 0;
            string manterRevendaPadrao;
            // Every statement below runs on this transaction and is committed only at the end, so
            // a confirmation stop or cancel leaves nothing half copied.
            var transacao = DbContext.BeginTrasaction();
            // Only the exact value "S" selects replace mode; null, empty or any other text selects
            // merge mode.
            if (string.IsNullOrEmpty(sobrescrever) || sobrescrever != "S")
            {
                dynamic parametros = new { UsuarioDestino = usuDestino, UsuarioOrigem = usuOrigem };
                // The helper builds a SQL fragment for the pairs in empRev against the given
                // columns, together with a parameter object that includes the two user ids passed
                // in; that object replaces parametros.
                var parametrosPreencher = CNPUtils.GetSqlInClauseEmpresaRevenda(
                    empRev,
                    "X.EMPRESA",
                    "X.REVENDA",
                    parametros);
                parametros = parametrosPreencher.Parameter;
                // The correlated subquery checked against IS NULL skips every menu the destination
                // already holds for the same EMPRESA, REVENDA and MENU, so existing privileges are
                // kept and no duplicate rows are inserted.
                var sql = @"INSERT INTO GER_USUARIO_MENU (EMPRESA, REVENDA, USUARIO, MENU, PRIVILEGIO, POP_UP)              
                                    SELECT X.EMPRESA, X.REVENDA, :UsuarioDestino, X.MENU, X.PRIVILEGIO, X.POP_UP
                                    FROM GER_USUARIO_MENU X                                          
                                    WHERE X.USUARIO = :UsuarioOrigem
                                    AND ({0})
                                    AND (SELECT M.MENU FROM GER_USUARIO_MENU M 
                                            WHERE M.EMPRESA = X.EMPRESA 
                                            AND M.REVENDA = X.REVENDA 
                                            AND M.USUARIO = :UsuarioDestino
                                            AND M.MENU = X.MENU) IS NULL";

                sql = string.Format(sql, parametrosPreencher.Command);

                DbContext.Execute(sql, parametros, transacao, true, false);

                // The parameter object is rebuilt because the fragment for this statement has to
                // filter on the GRD alias.
                parametros = new { UsuarioDestino = usuDestino, UsuarioOrigem = usuOrigem };
                parametrosPreencher = CNPUtils.GetSqlInClauseEmpresaRevenda(
                    empRev,
                    "GRD.EMPRESA",
                    "GRD.REVENDA",
                    parametros);
                parametros = parametrosPreencher.Parameter;
                // The new PADRAO is 'S' only when the destination already has this pair flagged
                // 'S' and the origin has no row flagged 'S'; in every other case the CASE yields
                // null, which coalesce turns into 'N'. Pairs the destination already has are
                // skipped by the final subquery.
                sql = @"INSERT INTO GER_USUARIO_REVENDA 
                                (EMPRESA, REVENDA, USUARIO, PADRAO, IMPRESSORA, CAIXA, NOTIFICACAO_PECA)                                       
                                    SELECT GRD.EMPRESA, GRD.REVENDA, :UsuarioDestino,                               
                                        coalesce(                                               
                                            case when                                               
                                                (select GR.PADRAO 
                                                from GER_USUARIO_REVENDA GR                        
                                                where GR.EMPRESA = GRD.EMPRESA                     
                                                and GR.REVENDA = GRD.REVENDA                      
                                                and GR.USUARIO = :UsuarioDestino) = 'S'          
                                            and (select GR.PADRAO                            
                                                from GER_USUARIO_REVENDA GR                    
                                                where GR.USUARIO = GRD.USUARIO                 
                                                and GR.PADRAO = 'S') is null                 
                                                then 'S'                                          
                                            end, 'N') PADRAO, GRD.IMPRESSORA, GRD.CAIXA, GRD.NOTIFICACAO_PECA                                    
                                    FROM GER_USUARIO_REVENDA GRD                                  
                                    WHERE GRD.USUARIO = :UsuarioOrigem                     
                                    AND ({0})  
                                    AND (SELECT G.EMPRESA                                       
                                        FROM GER_USUARIO_REVENDA G                           
                                        WHERE G.EMPRESA = GRD.EMPRESA                         
                                        AND G.REVENDA = GRD.REVENDA                         
                                        AND G.USUARIO = :UsuarioDestino               
                     ) is null";
                sql = string.Format(sql, parametrosPreencher.Command);
                DbContext.Execute(sql, parametros, transacao, true, false);

                #region Cópia Funções

                // Functions are not scoped by EMPRESA/REVENDA, so all of the origin's functions
                // that the destination lacks are added and no empRev fragment is used.
                if (copiaFuncoes)
                {
                    sql = @"INSERT INTO GER_FUNCAO_USUARIO 
                                (USUARIO, FUNCAO) 
                                    SELECT :UsuarioDestino, X.FUNCAO 
                                    FROM GER_FUNCAO_USUARIO X 
                                    WHERE X.USUARIO = :UsuarioOrigem
                                    AND (SELECT M.FUNCAO FROM GER_FUNCAO_USUARIO M
                                            WHERE M.USUARIO = :UsuarioDestino
                                            AND M.FUNCAO = X.FUNCAO) IS NULL";
                    DbContext.Execute(sql, new { UsuarioDestino = usuDestino, UsuarioOrigem = usuOrigem }, transacao, true, false);
                }
                #endregion



            }
            else
            {
                // Anonymous members take the variable names here, so the delete binds :usuDestino
                // rather than :UsuarioDestino.
                dynamic parametros = new { usuDestino, usuOrigem };
                var parametrosPreencher = CNPUtils.GetSqlInClauseEmpresaRevenda(
                    empRev,
                    "EMPRESA",
                    "REVENDA",
                    parametros);
                parametros = parametrosPreencher.Parameter;

                //removendo os existentes
                var sql = "DELETE FROM GER_USUARIO_MENU WHERE USUARIO = :usuDestino AND ({0})";
                sql = string.Format(sql, parametrosPreencher.Command);
                DbContext.Execute(sql, parametros, transacao, true, false);

                //incluindo os novos
                parametros = new { UsuarioDestino = usuDestino, UsuarioOrigem = usuOrigem };
                parametrosPreencher = CNPUtils.GetSqlInClauseEmpresaRevenda(
                    empRev,
                    "EMPRESA",
                    "REVENDA",
                    parametros);
                parametros = parametrosPreencher.Parameters;
                sql = @"INSERT INTO GER_USUARIO_MENU 
                            (EMPRESA, REVENDA, USUARIO, MENU, PRIVILEGIO, POP_UP) 
                                SELECT EMPRESA, REVENDA, :UsuarioDestino, MENU, PRIVILEGIO, POP_UP 
                                FROM GER_USUARIO_MENU 
                                WHERE USUARIO = :UsuarioOrigem
                                AND ({0})";
                sql = string.Format(sql, parametrosPreencher.Command);
                DbContext.Execute(sql, parametros, transacao, true, false);

                //removendo demais revendas e incluindo somente a selecionada
                //verifica se a origem possui revenda selecionada
                if (revPadrao == 0)
                {
                    // The fragment replaces {0} in the final insert, and its leading and trailing
                    // commas fit it between :UsuarioDestino and GUR.IMPRESSORA.
                    manterRevendaPadrao = " , GUR.PADRAO , ";
                }
                else
                {
                    parametros = new { UsuarioDestino = usuDestino };
                    parametrosPreencher = CNPUtils.GetSqlInClauseEmpresaRevenda(
                        empRev,
                        "GUR.EMPRESA",
                        "GUR.REVENDA",
                        parametros);
                    parametros = parametrosPreencher.Parameters;

                    //verifica se destino tem revenda padrão vigente
                    var revPadraoDestino = DbContext.ToDictionary(
                        string.Format(@"SELECT EMPRESA, REVENDA FROM GER_USUARIO_REVENDA GUR
                                                                        WHERE GUR.USUARIO = :UsuarioDestino
                                                                        AND ({0})
                                                                        and PADRAO = 'S' 
                                                                        order by EMPRESA, REVENDA ", parametrosPreencher.Command),
                                                                        parametros, transacao);

                    // With no default found and no answer yet, the transaction is rolled back and
                    // an exception carrying a yes/no dialog is thrown, so the caller can ask the
                    // user and call again with the answer.
                    if (revPadraoDestino == null)
                        if (string.IsNullOrEmpty(perguntaUsuarioNaoPossuiRevendaPadraoConfigurada))
                        {
                            DbContext.RollbackTransaction();
                            var dialogo = ConfiguracoesComunsDeDialogo.PerguntaSimNao("Você marcou a opção 'Manter a Revenda Padrão do Usuário Destino'.\nPorém, o Usuário Destino não possui uma Revenda Padrão configurada ou\nesta Revenda não foi selecionada no campo 'Empresa/Revenda'.\nDeseja continuar?");
                            throw new BeltaroException("Operação necessita de confirmação", "", null, 208, "", dialogo);
                        }
                        else if (perguntaUsuarioNaoPossuiRevendaPadraoConfigurada == "N")
                        {
                            DbContext.RollbackTransaction();
                            return;
                        }

                    // When the user agreed to continue without a default, both ids stay 0, so the
                    // CASE below gives 'N' unless a selected pair is itself 0/0.
                    if (revPadraoDestino != null)
                    {
                        empresaRevendaPadraoVigente = ((string)revPadraoDestino["EMPRESA"].ToString()).ToInt();
                        revendaRevendaPadraoVigente = ((string)revPadraoDestino["REVENDA"].ToString()).ToInt();
                    }
                        
                    // The ids are written straight into the SQL text. Example: with default
                    // EMPRESA 1 and REVENDA 3, only the copied row with GUR.EMPRESA = 1 and
                    // GUR.REVENDA = 3 gets 'S'.
                    manterRevendaPadrao = $" , case when GUR.EMPRESA = {empresaRevendaPadraoVigente}\n                                        and GUR.REVENDA = {revendaRevendaPadraoVigente}\n                                        then 'S' \n                                        else 'N' \n                                        end , ";
                }

                //desmarcando a revenda padrão de todas as revendas associadas
                sql = @"update GER_USUARIO_REVENDA 
                            set PADRAO = 'N'
                            where USUARIO = :UsuarioDestino";
                // This clears the flag on all of the destination's pairs, selected or not, so
                // after the insert only the pair chosen above can be the default.
                DbContext.Execute(sql, new { UsuarioDestino = usuDestino }, transacao, true, false);

                //removendo outras revendas
                parametros = new { UsuarioDestino = usuDestino };
                parametrosPreencher = CNPUtils.GetSqlInClauseEmpresaRevenda(
                    empRev,
                    "EMPRESA",
                    "REVENDA",
                    parametros);
                parametros = parametrosPreencher.Parameters;

                // Removes the destination's rows for the selected pairs so that the insert below
                // can recreate them from the origin without clashing.
                sql = @"delete from GER_USUARIO_REVENDA 
                            where USUARIO = :UsuarioDestino
                            and ({0})";
                sql = string.Format(sql, parametrosPreencher.Command);
                DbContext.Execute(sql, parametros, transacao, true, false);

                //Adicionando apenas a trava selecionada, caso não tenha, ele incluirá todas as travas, como era antes.
                parametros = new { UsuarioDestino = usuDestino, UsuarioOrigem = usuOrigem };

                parametrosPreencher = CNPUtils.GetSqlInClauseEmpresaRevenda(
                    empRev,
                    "GUR.EMPRESA",
                    "GUR.REVENDA",
                    parametros);
                parametros = parametrosPreencher.Parameters;

                // {0} takes the PADRAO expression built above and {1} takes the pair filter, so
                // their order in string.Format must match the placeholders.
                sql = @"INSERT INTO GER_USUARIO_REVENDA 
                            (EMPRESA, REVENDA, USUARIO, PADRAO, IMPRESSORA, CAIXA, NOTIFICACAO_PECA)                                               
                                SELECT GUR.EMPRESA, GUR.REVENDA, :UsuarioDestino {0} GUR.IMPRESSORA, GUR.CAIXA, GUR.NOTIFICACAO_PECA                 
                                FROM GER_USUARIO_REVENDA GUR                                          
                                WHERE GUR.USUARIO = :UsuarioOrigem
                                AND ({1})";
                sql = string.Format(sql, manterRevendaPadrao, parametrosPreencher.Command);
                DbContext.Execute(sql, parametros, transacao, true, false);


                #region Cópia Funções

                if (copiaFuncoes)
                {
                    // In replace mode all of the destination's functions are deleted, not only
                    // those the origin has, so afterwards the destination has exactly the origin's
                    // functions.
                    sql = "delete from GER_FUNCAO_USUARIO where USUARIO = :UsuarioDestino";
                    DbContext.Execute(sql, new { UsuarioDestino = usuDestino }, transacao, true, false);

                    sql = @"insert into GER_FUNCAO_USUARIO (USUARIO, FUNCAO)             
                                    select :UsuarioDestino, FUNCAO FROM GER_FUNCAO_USUARIO 
                                    where USUARIO = :UsuarioOrigem";
                    DbContext.Execute(sql, new { UsuarioDestino = usuDestino, UsuarioOrigem = usuOrigem }, transacao, true, false);

                    
                }
                #endregion
            }

            // Reached only when no confirmation stop or cancel happened; it commits both modes,
            // including the function copy when it was requested.
            DbContext.CommitTransaction();
        }

        #endregion
    }
}
