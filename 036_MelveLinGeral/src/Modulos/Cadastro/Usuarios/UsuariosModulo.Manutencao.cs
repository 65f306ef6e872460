/*
 * Keeps user records in GER_USUARIO and its related tables. It copies a fixed set of preference
 * columns from one user to another, changes or adds a user's menu row, and deletes a user together
 * with its related rows in one transaction. It also reads single flags and values for a user,
 * builds user lists, and builds a transaction-type filter. Most methods run one query through
 * DbContext and map or compare the result, while a few assemble SQL text from their arguments.
 * TransacoesPermitidasGrupoUsuarioSQL returns a fragment for the caller to append to another
 * query's where clause.
 */
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Globalization;
using MelveLin.DTO.Models.Geral;
using System.Linq;
using System.Data;
using MelveLin.ExceptionManager;
using System.Data.Common;

namespace MelveLin.Geral.Modulos.Cadastro.Usuarios
{
    public partial class UsuariosModulo : BaseModulo
    {
        /// <summary>
        /// Copiar configurações tela Meu PC (Para novos usuários pegar os mesmo configs dos outros, evitar perca de tempo)
        /// </summary>
        public void CopiaConfiguracoes(int usuarioOrigem, int usuarioDestino)
        {
            // Reads the whole source user row as a map from column name to value. Only the columns
            // listed below are taken from it, so key columns such as USUARIO are never copied and
            // the destination keeps its identity.
            var usuarioOrigemConfig = DbContext.ToDictionary("select * from GER_USUARIO where USUARIO = :Usuario", new { Usuario = usuarioOrigem });

            // The preference columns copied from one user to another. A name here that the source
            // row lacks is skipped rather than failing.
            var colunasConfig = new HashSet<string> {
                "HABILITAR_GERACAO_AGENDA",
                "MOSTRAR_SEGURO_FINANC",
                "HABILITAR_CONTROLE_VEICULO",
                "MOSTRAR_INFO_VEICULO","MOSTRAR_INFO_VEICULO_PLAC",
                "ABRIR_REGISTRO_VISITA",
                "HABILITAR_INFO_CONCORRENTE",
                "REGISTRAR_CONTATO_PALM",
                "HABILITAR_SELECAO_USUARIO",
                "MOSTRAR_TELEFONE",
                "MOSTRAR_CAMPANHA",
                "TIPO_MANUTENCAO_CONTATO",
                "TIPO_BARRA_OPCAO",
                "TIPO_TELA_MANUTENCAO",
                "HABILITAR_AGENDA_TIPO_FROTA",
                "QTD_VISITAS_DIA",
                "TIPO_CONTATO_PADRAO",
                "HABILITAR_CONTATO_PADRAO",
                "HABILITAR_CONTATO_CLIENTE",
                "HABILITAR_MELHOR_TELEFONE",
                "HABILITAR_INFO_PROVIDENCIA",
                "HABILITAR_VLR_NEGOCIACAO",
                "HABILITAR_RECLAMACAO",
                "HABILITAR_INTERESSE",
                "HABILITAR_TIPO_ATENDIMENTO",
                "REGISTRAR_RESULTADO_VENDA",
                "REGISTRAR_ENTREGA_TECNICA",
                "REGISTRAR_VENDA_PERDIDA",
                "REGISTRAR_NEGOCIACAO",
                "HABILITAR_INFO_VEICULO",
                "HABILITAR_INFO_INTERESSE",
                "HABILITAR_VEI_APRESENTADO",
                "HABILITAR_DEPARTAMENTO",
                "HABILITAR_VEI_INTERESSE",
                "HABILITAR_INFO_ADICIONAL",
                "REGISTRAR_CAMPO_OBRIGATORIO",
                "HABILITAR_PJ_PROSPECT"
            };

            // Builds a list of "COLUMN = 'value'," pairs. For example, a value O'K becomes 'O''K'
            // because single quotes are doubled to stay inside the SQL literal.
            string updateCampos = string.Empty;
            foreach (var item in colunasConfig)
            {
                if (usuarioOrigemConfig.Keys.Contains(item))
                {
                    // Any value is converted to its invariant text here. A null value or an empty
                    // string is written as SQL null.
                    string vlr = Convert.ToString(usuarioOrigemConfig[item], CultureInfo.InvariantCulture);
                    updateCampos += $"{item} = {(string.IsNullOrEmpty(vlr) ? "null" : $"'{vlr.Replace("'", "''")}'")},";
                }
            }

            // Drops the trailing comma. If none of the listed columns were found, updateCampos is
            // empty, Remove(-1) throws ArgumentOutOfRangeException and no update runs.
            updateCampos = updateCampos.Remove(updateCampos.Length - 1);

            string update = $"update GER_USUARIO set {updateCampos} where USUARIO = {usuarioDestino}";

            DbContext.Execute(update);
        }

        /// <summary>
        /// Atualiza informações do menu do usuario
        /// </summary>
        public void AlteraMenuUsuario(int usuario, int empresa, int revenda, int menu, int menuAlt)
        {
            string selectUsuario = @"select GUM.MENU from GER_USUARIO_MENU GUM 
                                        where GUM.USUARIO = :Usuario and GUM.EMPRESA = :Empresa and GUM.Revenda = :Revenda and GUM.MENU = :Menu";

            // Checks for the exact row keyed by user, empresa, revenda and the current menu.
            var existeMenu = (DbContext.Obter<GerUsuarioMenuModel>(selectUsuario, new { Usuario = usuario, Empresa = empresa, Revenda = revenda, Menu = menu }));

            // When the menu row does not exist, the new row gets menuAlt.
            if (existeMenu == null)
            {
                AdicionaMenuUsuario(usuario, empresa, revenda, menuAlt);
                return;
            }


            // The USUARIO, EMPRESA and REVENDA columns are set to the values they already have, so
            // only MENU changes. For example, user 3, empresa 1, revenda 1, menu 10 with menuAlt
            // 25 moves that row to menu 25.
            string update = @"update GER_USUARIO_MENU set USUARIO = :Usuario, EMPRESA = :Empresa, REVENDA = :Revenda, MENU = :MenuAlt where USUARIO = :Usuario AND EMPRESA = :Empresa AND REVENDA = :Revenda AND MENU = :Menu";

            DbContext.Execute(update, new { Usuario = usuario, Empresa = empresa, Revenda = revenda, Menu = menu, MenuAlt = menuAlt });
        }

        public string ObtemDescricaoMenu(int menu)
        {
            string selectMenu = $"select DES_MENU from GER_MENU where MENU = {menu}";
            // Goes through Conexao.GetInstance() rather than DbContext. The menu number is
            // formatted straight into the query text.
            return Conexao.GetInstance().GetScalar<string>(selectMenu);
        }

        /// <summary>
        /// Verifica se exluir usuário, pois tem algumas pendências no Banco de dados
        /// </summary>
        public void ExcluiUsuario(int usuario)
        {
            // All four deletes share this transaction, so either every table loses the user's rows
            // or none does.
            DbTransaction transaction = DbContext.BeginTrasaction();

            try
            {
                // The menu, revenda and romaneio rows are removed before the GER_USUARIO row
                // itself, which is deleted last.
                string deleteUsuario = "DELETE FROM GER_USUARIO_MENU where USUARIO = :usuario ";
                DbContext.Execute(deleteUsuario, new { usuario }, transaction);

                deleteUsuario = "DELETE FROM GER_USUARIO_REVENDA where USUARIO = :usuario ";
                DbContext.Execute(deleteUsuario, new { usuario }, transaction);

                deleteUsuario = "DELETE FROM GER_USUARIO_ROMANEIO WHERE USUARIO = :usuario ";
                DbContext.Execute(deleteUsuario, new { usuario }, transaction);

                deleteUsuario = "DELETE FROM GER_USUARIO WHERE USUARIO = :usuario ";
                DbContext.Execute(deleteUsuario, new { usuario }, transaction);

                // Commit and rollback are called on DbContext without the transaction object; they
                // act on the transaction DbContext began above.
                DbContext.CommitTransaction();
            }
            catch
            {
                // Any failure in the deletes lands here. The original exception is not kept, and
                // the caller only sees this message with code 412.
                DbContext.RollbackTransaction();
                throw new BeltaroException("O usuário possui pendências em algumas tabelas do banco de dados. Recomendamos colocar ele como inativo, ou remover as pendências.", null, 412, "");
            }
        }

        public bool HabilitarAgendaTipoFrota(int usuario)
        {
            var habilitarAgendaTipoFrota = DbContext.ExecuteScalar<string>($"SELECT HABILITAR_AGENDA_TIPO_FROTA FROM GER_USUARIO WHERE USUARIO = :usuario", new { usuario });

            // Only an exact "S" enables the option; null, lowercase or any other value returns
            // false.
            if (habilitarAgendaTipoFrota == "S")
            {
                return true;
            }

            return false;
        }

        public bool VerificaStatusUsuario(int usuario, string status)
        {
            // status is a comma-separated list turned into quoted SQL literals. For example, "A,G"
            // becomes 'A','G'. Spaces are kept, so "A, G" becomes 'A',' G' and the second value
            // would not match "G". A null status throws here.
            status = "'" + status.Replace("'", "''").Replace(",", "','") + "'";
            int count = DbContext.ExecuteScalar<int>("SELECT COUNT(USUARIO) FROM GER_USUARIO WHERE USUARIO = :usuario AND STATUS IN (" + status + ")", new { usuario });
            return count > 0;
        }

        /// <summary>
        /// Valida se o usuario possui alguma permissao para essa tela.
        /// </summary>
        public bool ValidarPermissaoUsuarioMenus(UsuarioPermissaoMenusModel model)
        {
            // User 0 always passes without checking menus; any other user needs
            // getObterPermissaoMenuUsuario to return true.
            return model.Usuario == 0 || getObterPermissaoMenuUsuario(model.Usuario, model.Empresa, model.Revenda, model.Menus);
        }

        public List<UsuarioInfoModel> RetornaListaUsuarios(RetornaListaUsuariosRequest pFiltro)
        {
            // Users are joined to their revenda rows, so a user linked to several revendas would
            // appear several times without distinct. The left join keeps users who have no seller
            // row.
            string sql = @"select distinct GU.USUARIO, GU.LOGIN, GU.NOME 
                           from GER_USUARIO GU, GER_USUARIO_REVENDA GUR 
                              left join FAT_VENDEDOR FV 
                            on (FV.EMPRESA = GUR.EMPRESA 
                            and FV.REVENDA = GUR.REVENDA 
                            and FV.USUARIO = GUR.USUARIO) 
                           where GU.USUARIO = GUR.USUARIO ";

            // The request object starts as the parameter set. The clause helper returns both the
            // empresa/revenda condition text and the parameter object that replaces it, even when
            // ApenasVendedores is false.
            dynamic parametros = pFiltro;
            var clause = CNPUtils.GetSqlInClauseEmpresaRevenda(pFiltro.EmpresaRevenda, "FV.EMPRESA", "FV.REVENDA", parametros);
            parametros = clause.Parameter;
            if (pFiltro.ApenasVendedores)
            {
                // Keeps active sellers (function 'V', null ATIVO counted as active) in the chosen
                // empresa/revenda whose department is identified as 'V'. The user bound to
                // :Usuario is always kept, whether or not it meets these conditions.
                sql += String.Format(@" and ((FV.FUNCAO = 'V'
                          and coalesce (FV.ATIVO,'S') = 'S'
                          and ({0}) 
                          and FV.DEPARTAMENTO in (select DP.DEPARTAMENTO 
                                                  from GER_DEPARTAMENTO DP 
                                                 where DP.EMPRESA = FV.EMPRESA 
                                                   and DP.REVENDA = FV.REVENDA 
                                                   and DP.DEPARTAMENTO = FV.DEPARTAMENTO 
                                                   and DP.IDENTIFICACAO = 'V')) or (GU.USUARIO = :Usuario)) ", clause.Command);
            }
    
            // A null ATIVO counts as active.
            sql += @" and coalesce(GU.ATIVO, 'S') = 'S'
                      order by NOME ";
            return DbContext.ObterLista<UsuarioInfoModel>(sql, parametros);
        }

    
        /// <summary>
        /// Verifica se o usuario está ativo
        /// </summary>
        public bool UsuarioAtivo(int usuario)
        {
            // Only 'S' means active; any other stored value returns false.
            return DbContext.ObterScalar<char>($"select ATIVO from GER_USUARIO where USUARIO = {usuario}") == 'S';
        }

        /// <summary>
        /// Verifica se o usuario esta bloqueado
        /// </summary>
        public bool UsuarioBloqueado(int usuario)
        {
            // Only 'S' means blocked; any other stored value returns false.
            return DbContext.ObterScalar<char>($"select BLOQUEADO from GER_USUARIO where USUARIO = {usuario}") == 'S';
        }

        public string BuscaTimeVenda(int usuario, bool filtraGerente = false)
        {
            string sql = @"select TIMES_VENDAS from GER_USUARIO 
                  where USUARIO = :usuario ";

            if (filtraGerente)
            {
                // With filtraGerente, a user whose STATUS is not 'G' matches no row.
                sql += " AND STATUS = 'G' ";
            }

            var timeVenda = DbContext.ExecuteScalar<string>(sql, new { usuario });

            return timeVenda;
        }

        public TipoTransacaoUsuarioModel TransacoesPermitidasGrupoUsuario(int? pUsuario = null)
        {
            // With no argument, the current context user is used after being converted to int.
            pUsuario = pUsuario ?? Convert.ToInt32(ContextRequest.ContextUser());

            // Zero or negative user ids return null without querying.
            if (pUsuario.Value > 0)
            {
                // A row comes back only when the user or the user's group has a transaction list.
                // Both values are returned so the caller can choose between them.
                string sql = $@"Select GU.TRANSACOES_EMITIR_NOTA TipoTransacaoUsuarioBD,
                                          GG.TRANSACOES_EMITIR_NOTA TipoTransacaoGrupoBD
                                   From GER_USUARIO GU
                                    Left join GER_GRUPO GG on
                                        (GG.GRUPO = GU.GRUPO)
                                   Where GU.USUARIO = {pUsuario.Value}
                                    and (GU.TRANSACOES_EMITIR_NOTA is not null or GG.TRANSACOES_EMITIR_NOTA is not null)";

                return DbContext.Obter<TipoTransacaoUsuarioModel>(sql);
            }
            else
            {
                return null;
            }
        }

        public string TransacoesPermitidasGrupoUsuarioSQL(int usuario, string campoTransacao = "TIPO_TRANSACAO", bool incluirAndNoWhere = true)
        {
            string condicao = "";
            string transacao = "";
            // For user ids of zero or below, the empty string is returned, so appending it leaves
            // the caller's where clause unchanged.
            if (usuario > 0)
            {
                string sql = $@"Select GU.TRANSACOES_EMITIR_NOTA TipoTransacaoUsuarioBD,
                                          GG.TRANSACOES_EMITIR_NOTA TipoTransacaoGrupoBD
                                   From GER_USUARIO GU
                                    Left join GER_GRUPO GG on
                                        (GG.GRUPO = GU.GRUPO)
                                   Where GU.USUARIO = :usuario
                                    and (GU.TRANSACOES_EMITIR_NOTA is not null or GG.TRANSACOES_EMITIR_NOTA is not null)";

                var transacoesPermitidas = DbContext.Obter<TipoTransacaoUsuarioModel>(sql, new { usuario });
                if (transacoesPermitidas != null)
                {
                    // The user's own list wins. The group list is used only when the user's list
                    // is null or blank.
                    var tranUser = transacoesPermitidas.TipoTransacaoUsuarioBD?.Trim();
                    if (string.IsNullOrEmpty(tranUser))
                        tranUser = transacoesPermitidas.TipoTransacaoGrupoBD?.Trim();

                    // Splits the list on spaces, one token per pass. The remainder is trimmed each
                    // time, so repeated spaces do not produce empty tokens.
                    while (tranUser?.Length > 0)
                    {
                        if (tranUser.IndexOf(" ") > -1)
                        {
                            transacao = CNPUtils.Copy(tranUser, 0, tranUser.IndexOf(" "));
                            tranUser = CNPUtils.Copy(tranUser, tranUser.IndexOf(" ") + 1, tranUser.Length).Trim();
                        }
                        else
                        {
                            transacao = CNPUtils.Copy(tranUser, 0, tranUser.Length);
                            tranUser = "";
                        }

                        // Each token becomes a quoted literal with single quotes doubled,
                        // separated by commas.
                        if (!string.IsNullOrEmpty(condicao))
                        {
                            condicao = condicao + ",'" + transacao.Replace("'", "''") + "'";
                        }
                        else
                        {
                            condicao = "'" + transacao.Replace("'", "''") + "'";
                        }
                    }
                    // For example, "1 2 3" with the defaults yields " and  TIPO_TRANSACAO in
                    // ('1','2','3')". With incluirAndNoWhere false, the leading " and " is left
                    // off. If no tokens were found, the result stays empty.
                    if (!string.IsNullOrEmpty(condicao))
                    {
                        condicao = $" {campoTransacao} in ({condicao})";

                        if (incluirAndNoWhere)
                        {
                            condicao = " and " + condicao;
                        }
                    }
                }

                return condicao;
            }
            return condicao;
        }

        public int? ObterPoliticaVendaPC(int pUsuario, IDbTransaction transaction = null)
        {
            string sql = "Select POLITICA_VENDAPC From GER_USUARIO Where USUARIO = :Usuario";
            // Passing the caller's transaction lets this read take part in work that is not yet
            // committed.
            return DbContext.ObterScalar<int?>(sql, new { Usuario = pUsuario }, transaction);
        }

        public bool PermiteAbrirRegistroVisita(int pUsuario)
        {
            string sql = "Select ABRIR_REGISTRO_VISITA From GER_USUARIO Where USUARIO = :Usuario";

            // The char result is stored as int?, so the comparison below checks its character
            // code. A null value gives false.
            int? abrirRegistroVisita = DbContext.ObterScalar<char?>(sql, new { Usuario = pUsuario });

            return abrirRegistroVisita == 'S'; 
        }

        public List<UsuarioInfoModel> RetornaListaTodosUsuarios()
        {
            // Same join as RetornaListaUsuarios without the empresa/revenda or seller filters. It
            // returns every active user, ordered by LOGIN instead of NOME.
            string sql = @"select distinct GU.USUARIO, GU.LOGIN, GU.NOME 
                           from GER_USUARIO GU, GER_USUARIO_REVENDA GUR 
                              left join FAT_VENDEDOR FV 
                            on (FV.EMPRESA = GUR.EMPRESA 
                            and FV.REVENDA = GUR.REVENDA 
                            and FV.USUARIO = GUR.USUARIO) 
                           where GU.USUARIO = GUR.USUARIO ";
            sql += @" and coalesce(GU.ATIVO, 'S') = 'S'
                      order by LOGIN ";
            return DbContext.ObterLista<UsuarioInfoModel>(sql);
        }
    }
}
