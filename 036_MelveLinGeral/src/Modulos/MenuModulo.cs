/*
 * Manages menu records in GER_MENU and the menu grants held per user in GER_USUARIO_MENU and per
 * group in GER_GRUPO_MENU, all through SQL text. That text goes to the shared Conexao instance, to
 * a fresh Conexao with its own transaction, or to DbContext. Column aliases in the reads match the
 * properties of GerMenu, GerUsuarioMenu and GerGrupoMenu so rows map onto those types. A grant is
 * added with one INSERT...SELECT that skips menus the target already has; removals delete row by
 * row inside a transaction, after the codes in menusBloqueadosParaRemover are filtered out.
 * Updating a menu also copies its active flag to every descendant found through recursive MENU_PAI
 * lookups.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Http;
using MelveLin.ExceptionManager;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Extensions;
using System.Net.Http.Json;
using MelveLin.DTO.Models.Geral.Menus;
using MelveLin.DTO.Requests.Geral.Menus;

namespace MelveLin.Geral.Modulos
{
    /// <summary>
    /// Grant methods validate their input in C# before any SQL runs, and the multi-statement ones
    /// commit or roll back as a single unit.
    /// </summary>
    public class MenuModulo : Infra.Modulos.BaseModulo
    {
        /// <summary>
        /// Holds the codes that RemoverUsuarioMenus and RemoverGrupoMenu silently drop from their
        /// input. Only the Menu property of these entries is read; parent and text only label them.
        /// </summary>
        private readonly List<GerMenu> menusBloqueadosParaRemover;
        private FuncoesGerais funcoesGerais = new FuncoesGerais();

        public MenuModulo()
        {
            // The same eight codes appear as literals in the fallback query of ObterUsuarioMenu,
            // so a change here should be mirrored there.
            this.menusBloqueadosParaRemover = new List<GerMenu>
            {
                new GerMenu(10000, null, "Configuração"),
                new GerMenu(19000, 10000, "Sair"),
                new GerMenu(980000, null, "Janela"),
                new GerMenu(982000, 980000, "Cascata"),
                new GerMenu(983000, 980000, "Lado a Lado"),
                new GerMenu(984000, 980000, "Fechar Todas"),
                new GerMenu(990000, null, "Ajuda"),
                new GerMenu(999000, 990000, "Sobre"),
            };
        }

        /// <summary>
        /// Returns every row of GER_MENU, or only rows with ATIVO = 'S' when BuscaAtivos is true.
        /// </summary>
        public IList<GerMenu> ObterMenus(GerMenu.PesqMenu request)
        {
            // Each alias matches a GerMenu property name, which is what lets ObterLista fill the
            // objects.
            string sql = "SELECT " +
                " GM.MENU Menu, GM.MENU_PAI MenuPai, GM.DES_MENU DesMenu, GM.TIPO Tipo, GM.ATIVO Ativo, GM.PROGRAMA Programa, GM.DIR_TRABALHO DirTrabalho, GM.PARAMETROS Parametros, GM.EXPORTAR_DADOS_LOGIN ExportaDadosLogin, GM.TIPO_TELA TipoTela, GM.UTILIZA_MELVELIN UtilizaMelveLin " +
                "FROM GER_MENU GM ";

            if ((bool)request.BuscaAtivos)
            {
                sql = sql + "WHERE GM.ATIVO = 'S'";
            }

            return Conexao.GetInstance().ObterLista<GerMenu>(sql, true);
        }

        /// <summary>
        /// Reads a single menu by code with the bound :id parameter. MontaListaDeMenus uses it to
        /// walk up the parent chain.
        /// </summary>
        public GerMenu ObterMenuPorId(int id)
        {
            string sql = NewMethod();

            return DbContext.Obter<GerMenu>(sql, new { id = id });
        }

        /// <summary>
        /// Uses the same column list as ObterMenus, so a column added to GerMenu has to be added in
        /// both places.
        /// </summary>
        private static string NewMethod()
        {
            return "SELECT  GM.MENU Menu, GM.MENU_PAI MenuPai, GM.DES_MENU DesMenu, GM.TIPO Tipo, GM.ATIVO Ativo, GM.PROGRAMA Programa, GM.DIR_TRABALHO DirTrabalho, GM.PARAMETROS Parametros, GM.EXPORTAR_DADOS_LOGIN ExportaDadosLogin, GM.TIPO_TELA TipoTela, GM.UTILIZA_MELVELIN UtilizaMelveLin FROM GER_MENU GM WHERE GM.MENU = :id";
        }

        /// <summary>
        /// Rejects a duplicate code and rejects URL menus (Tipo "U") below 999000, both with status
        /// 412. For example, a URL menu with code 998500 fails and one with 999500 passes. Only
        /// then does it insert.
        /// </summary>
        public void InserirMenu(GerMenu menu)
        {

            if (ExisteRegistro(menu.Menu))
            {
                throw new BeltaroException("Menu ja existe!", null, 412);
            }

            if (menu.Tipo == "U" && menu.Menu < 999000)
            {
                throw new BeltaroException("Para URL insira um menu maior do que 999.000", null, 412);
            }

            string sql = "INSERT INTO GER_MENU " +
                   "(MENU, MENU_PAI, DES_MENU, TIPO, ATIVO, PROGRAMA, DIR_TRABALHO, PARAMETROS, EXPORTAR_DADOS_LOGIN, TIPO_TELA, UTILIZA_MELVELIN) " +
                   "VALUES " +
                   "(:Menu, :MenuPai, :DesMenu, :Tipo, :Ativo, :Programa, :DirTrabalho, :Parametros, :ExportaDadosLogin, :TipoTela, :UtilizaMelveLin)";

            // Each :name in the statement binds to the GerMenu property of the same name, so
            // property and placeholder names must stay aligned.
            DbContext.Execute(sql, menu);
        }

        /// <summary>
        /// Yields true only when a row is found and its code is positive. With no row the scalar is
        /// null, which becomes 0 and gives false.
        /// </summary>
        public bool ExisteRegistro(int menu)
        {
            string sql = "SELECT MENU FROM GER_MENU WHERE MENU = :menu";

            return DbContext.ExecuteScalar<int?>(sql, new { menu = menu }).GetValueOrDefault() > 0;
        }

        /// <summary>
        /// Runs two statements. The first rewrites every column of the menu row. The second sets
        /// ATIVO on the menu and on all of its descendants. Each is a separate DbContext call with
        /// no transaction passed.
        /// </summary>
        public void AtualizarMenu(GerMenu menu)
        {
            try
            {
                string sql = "UPDATE GER_MENU SET " +
                    "MENU_PAI = :MenuPai, " +
                    "DES_MENU = :DesMenu, " +
                    "TIPO = :Tipo, " +
                    "ATIVO = :Ativo, " +
                    "PROGRAMA = :Programa, " +
                    "DIR_TRABALHO = :DirTrabalho, " +
                    "PARAMETROS = :Parametros, " +
                    "EXPORTAR_DADOS_LOGIN = :ExportaDadosLogin, " +
                    "TIPO_TELA = :TipoTela, " +
                    "UTILIZA_MELVELIN = :UtilizaMelveLin " +
                    "WHERE MENU = :Menu";

                DbContext.Execute(sql, menu);

                // Any value other than "N" becomes "S". Because GetMenuCodes includes the menu
                // itself, this second update also overwrites the ATIVO just written for the menu
                // row.
                string desativarFilhos = menu.Ativo == "N" ? "N" : "S";

                string sqlDesativar = "UPDATE GER_MENU SET " +
                    "ATIVO =:situacao WHERE MENU IN :listaMenus ";

                // Example: deactivating 980000 gathers [980000, 982000, 983000, 984000] plus any
                // deeper children, and sets ATIVO = 'N' on all of them in one statement.
                DbContext.Execute(sqlDesativar, new { situacao = desativarFilhos, listaMenus = GetMenuCodes(menu.Menu) });
            }
            catch (Exception)
            {
                // Rethrows the exception unchanged, so the caller sees the original error and
                // stack.
                throw;
            }
        }

        /// <summary>
        /// Deletes only the row with this code. Nothing here touches its child menus or the grant
        /// tables.
        /// </summary>
        public void RemoverMenu(int id)
        {
            string sql = "DELETE FROM GER_MENU WHERE MENU = :id";

            DbContext.Execute(sql, new { id });
        }

        /// <summary>
        /// Lists the 'L'-privilege grants of all users, ordered by empresa, revenda and menu.
        /// PermiteForcarMelveLin is 1 when the menu falls in the list text from UsuariosModulo.
        /// That text is pasted straight after IN, so it must already be a parenthesized list.
        /// </summary>
        public IList<GerUsuarioMenu> ObterUsuarioMenuForcadoMelveLin()
        {
            string menuList = Cadastro.Usuarios.UsuariosModulo.ReferenciaInMenusPermiteForcarMelveLin();

            string sql = "SELECT EMPRESA Empresa, REVENDA Revenda, USUARIO Usuario, MENU Menu, PRIVILEGIO Privilegio, POP_UP PopUp, CASE WHEN MENU IN " + menuList + " THEN 1 ELSE 0 END PermiteForcarMelveLin FROM GER_USUARIO_MENU WHERE PRIVILEGIO = 'L' ORDER BY EMPRESA, REVENDA, MENU";

            return Conexao.GetInstance().ObterLista<GerUsuarioMenu>(sql, true);
        }

        /// <summary>
        /// Returns the user's grants for one empresa and revenda. When the user has none, it
        /// instead returns a fixed fallback set built from GER_MENU with privilege "T".
        /// </summary>
        public IList<GerUsuarioMenu> ObterUsuarioMenu(int usuario, int empresa, int revenda)
        {
            string menuList = Cadastro.Usuarios.UsuariosModulo.ReferenciaInMenusPermiteForcarMelveLin();

            string sql = "SELECT EMPRESA Empresa, " +
                "REVENDA Revenda, USUARIO Usuario, MENU Menu, " +
                "PRIVILEGIO Privilegio, POP_UP PopUp, " +
                "CASE WHEN MENU IN " + menuList + " THEN 1 ELSE 0 END PermiteForcarMelveLin " +
                "FROM GER_USUARIO_MENU GUM " +
                $"WHERE GUM.USUARIO = {usuario} AND " +
                $"GUM.EMPRESA = {empresa} AND " +
                $"GUM.REVENDA = {revenda}";

            List<GerUsuarioMenu> retorno = Conexao.GetInstance().ObterLista<GerUsuarioMenu>(sql, true);

            // The fallback query keeps only active menus that are not '-' separators, are outside
            // the excluded code list and are among the eight fixed codes. In practice that means
            // the same codes as menusBloqueadosParaRemover.
            if (retorno.Count == 0)
            {
                string query = $"select " +
                                     $"GM.MENU, " +
                                     $"REPLACE(GM.DES_MENU, '&', '') DES_MENU, " +
                                    $"case when GM.MENU_PAI is null then 1 else GM.MENU_PAI end MENU_PAI, " +
                                    $"case when(GM.MENU in ('10000', '19000', '980000', '982000', '983000', '984000', '990000', '999000')) then 4 else case when GUM.MENU is null then 3 else 2 end end ICONE\r\n" +
                                    $"from GER_MENU GM\r\n" +
                                    $"left outer join GER_USUARIO_MENU GUM on(GUM.EMPRESA = {empresa} and GUM.REVENDA = {revenda} and GUM.USUARIO = {usuario} and GUM.MENU = GM.MENU)\r\n" +
                                $"where GM.ATIVO = 'S' and GM.DES_MENU <> '-' and \r\n       not(GM.MENU in ('18031', '45850', '45855', '45860', '45865', '45885', '45886', '45887', '45888', '45889', '45895', '97800', '260000')) and\r\n        GM.MENU in ('10000', '19000', '980000', '982000', '983000', '984000', '990000', '999000') order by 4";

                // Only the first table of the DataSet is read.
                DataSet ds = Conexao.GetInstance().GetData(query, null, false);

                var menus = new List<GerUsuarioMenu>();
                foreach (DataRow row in ds.Tables[0].Rows)
                {
                    // Only the MENU column is used. DES_MENU, MENU_PAI and ICONE are computed by
                    // the query but never mapped, and the user, empresa and revenda come from the
                    // arguments.
                    menus.Add(new GerUsuarioMenu
                    {
                        Empresa = empresa,
                        Revenda = revenda,
                        Usuario = usuario,
                        Menu = Convert.ToInt32(row["MENU"].ToString()),
                        Privilegio = "T",
                        PopUp = null,
                        PermiteForcarMelveLin = false
                    });
                }

                return menus;
            }

            return retorno;
        }

        /// <summary>
        /// Grants the listed menus to one user in one empresa and revenda with privilege 'T',
        /// inside its own Conexao transaction. Menus the user already has are skipped, so repeating
        /// a call does not duplicate rows.
        /// </summary>
        public void PermitirUsuarioMenus(int usuario, int empresa, int revenda, List<GerUsuarioMenu> menus)
        {
            Conexao conn = new Conexao();

            conn.IniciaTransacao();
            // desfeito records a rollback so the finally block knows not to commit afterwards.
            bool desfeito = false;

            try
            {
                // Entries with menu code 0 are removed from the caller's own list, not from a
                // copy.
                menus.RemoveAll(x => x.Menu == 0);

                var menusList = menus.Select(m =>
                {
                    // ToList forces this check over every item, so one mismatched entry throws
                    // before any SQL runs and leads to a rollback.
                    if (m.Empresa != empresa || m.Revenda != revenda || m.Usuario != usuario)
                    {
                        throw new Exception("Parâmetros incompatíveis com o envio!");
                    }

                    return m.Menu.ToString();
                })
                .ToList();

                // An empty list returns early, and the finally block still commits the empty
                // transaction.
                if (!menusList.Any())
                {
                    return;
                }

                // Example: 250 codes split into chunks of 100, 100 and 50 and give " GM.MENU IN
                // (..) OR GM.MENU IN (..) OR GM.MENU IN (..)". The separator is empty before the
                // first chunk.
                var chunkedLists = menusList.ChunkBy<string>(100);
                string condition = "";
                string separador = "";
                foreach (var chunk in chunkedLists)
                {
                    var listString = string.Join(",", chunk);

                    condition += $" {separador} GM.MENU IN ({listString}) ";
                    separador = "OR";
                }

                // The LEFT JOIN with GUM.MENU IS NULL keeps only menus with no existing grant for
                // this user. Codes missing from GER_MENU produce no row, and a code repeated in
                // the input is inserted once because rows come from GER_MENU.
                string sql = "INSERT INTO GER_USUARIO_MENU(EMPRESA, REVENDA, USUARIO, MENU, PRIVILEGIO, POP_UP) " +
                                "SELECT " + $"{empresa} AS EMPRESA, " + $"{revenda} AS REVENDA, " + $"{usuario} AS USUARIO, " + "GM.MENU, 'T' AS PRIVILEGIO, NULL AS POP_UP " +
                                "FROM GER_MENU GM " +
                                "LEFT JOIN GER_USUARIO_MENU GUM ON GUM.MENU = GM.MENU AND " + $"(EMPRESA = {empresa} AND " + $"REVENDA = {revenda} AND " + $"USUARIO = {usuario}) " +
                                "WHERE (" + $"{condition}) AND" + " GUM.MENU IS NULL ";

                // All values are already inlined in the text, so an empty parameter object is
                // passed.
                conn.Execute(sql, new { });
            }
            catch (Exception e)
            {
                desfeito = true;
                conn.FazRollback();
                throw;
            }
            finally
            {
                // The commit sits in finally and is skipped after a rollback in the catch block.
                // The error is then rethrown.
                if (!desfeito)
                    conn.FazCommit();
            }

        }

        /// <summary>
        /// Removes grants for exactly one user, empresa and revenda in a single DbContext
        /// transaction. An entry with code 0 is not a grant: it resets PADRAO on that user's
        /// GER_USUARIO_REVENDA row.
        /// </summary>
        public void RemoverUsuarioMenus(IList<GerUsuarioMenu> menus)
        {
            if (menus.Any() == false)
            {
                throw new BeltaroException("É necessário enviar ao menos um menu");
            }

            // Grouping by user, empresa and revenda must yield exactly one group. A list mixing
            // two users or two revendas is refused.
            if (menus.GroupBy(m => new { m.Usuario, m.Empresa, m.Revenda }).Count() != 1)
            {
                throw new BeltaroException("Informe os menus de somente um usuário em apenas uma empresa e revenda.");
            }

            GerUsuarioMenu firstMenu = menus.FirstOrDefault();
            // If the user has no grants, this returns the fallback set, which holds only blocked
            // codes. In that case every non-zero entry is filtered out below.
            var menusUsuario = ObterUsuarioMenu(firstMenu.Usuario, firstMenu.Empresa, firstMenu.Revenda);
            var menusIdsBloqueados = menusBloqueadosParaRemover.Select(m => m.Menu).ToList();

            // Example: input {0, 19000, 45000} keeps 0, drops 19000 as blocked, and keeps 45000
            // only if the user currently holds it. Codes the user lacks are dropped without error.
            menus = menus.Where(m => m.Menu == 0 || (!menusIdsBloqueados.Contains(m.Menu) && menusUsuario.Any(x => x.Menu == m.Menu))).ToList();

            // The transaction handle is passed to every Execute so all deletes and the PADRAO
            // reset commit or roll back together.
            var st = DbContext.IniciaTransacao();

            try
            {
                foreach (var menu in menus)
                {
                    string sql = "";

                    if (menu.Menu == 0)
                    {
                        // Binds the whole entry, so only its Usuario, Empresa and Revenda values
                        // are used by this statement.
                        sql = "update GER_USUARIO_REVENDA set\r\n                                             PADRAO = 'N'\r\n                                            where\r\n                                             USUARIO = :Usuario AND\r\n                                             EMPRESA = :Empresa AND \r\n                                             REVENDA = :Revenda ";

                        DbContext.Execute(sql, menu, st);
                    }
                    else
                    {
                        sql = "DELETE FROM GER_USUARIO_MENU WHERE USUARIO = :Usuario AND \r\n                              EMPRESA = :Empresa AND REVENDA = :Revenda AND MENU = :Menu ";

                        DbContext.Execute(sql, new { menu.Usuario, menu.Empresa, menu.Revenda, menu.Menu }, st);
                    }


                }

                // Commits only after every entry succeeds. Any failure rolls back all of them and
                // rethrows.
                DbContext.FazCommit(st);
            }
            catch (Exception)
            {
                DbContext.RollbackTransaction(st);
                throw;
            }
        }

        /// <summary>
        /// Reads a group's grants for one empresa and revenda. Unlike ObterUsuarioMenu, an empty
        /// result has no fallback.
        /// </summary>
        public IList<GerGrupoMenu> ObterGrupoMenus(int grupo, int empresa, int revenda)
        {
            string sql = "SELECT EMPRESA Empresa, REVENDA Revenda, GRUPO Grupo, MENU Menu, PRIVILEGIO Privilegio " +
                "FROM GER_GRUPO_MENU GGM " +
                $"WHERE GGM.GRUPO = {grupo} AND " +
                $"GGM.EMPRESA = {empresa} AND " +
                $"GGM.REVENDA = {revenda}";

            return Conexao.GetInstance().ObterLista<GerGrupoMenu>(sql, true);
        }

        /// <summary>
        /// Works like PermitirUsuarioMenus for GER_GRUPO_MENU: the same consistency check, 100-code
        /// chunks and skipping of existing grants, with no POP_UP column. Entries with code 0 are
        /// not removed here.
        /// </summary>
        public void PermitirGrupoMenu(int grupo, int empresa, int revenda, IList<GerGrupoMenu> menus)
        {
            Conexao conn = new Conexao();

            conn.IniciaTransacao();
            bool desfeito = false;

            try
            {
                var menusList = menus.Select(m =>
                {
                    if (m.Empresa != empresa || m.Revenda != revenda || m.Grupo != grupo)
                    {
                        throw new Exception("Parâmetros incompatíveis com o envio!");
                    }

                    return m.Menu.ToString();
                })
                .ToList();

                if (!menusList.Any())
                {
                    return;
                }

                var chunkedLists = menusList.ChunkBy<string>(100);
                string condition = "";
                string separador = "";
                foreach (var chunk in chunkedLists)
                {
                    var listString = string.Join(",", chunk);

                    condition += $" {separador} GM.MENU IN ({listString}) ";
                    separador = "OR";
                }

                string sql = "INSERT INTO GER_GRUPO_MENU (EMPRESA, REVENDA, GRUPO, MENU, PRIVILEGIO) " +
                                "SELECT " + $"{empresa} AS EMPRESA, " + $"{revenda} AS REVENDA, " + $"{grupo} AS GRUPO, " + "GM.MENU, 'T' AS PRIVILEGIO " +
                                "FROM GER_MENU GM " +
                                "LEFT JOIN GER_GRUPO_MENU GGM ON GGM.MENU = GM.MENU AND " + $"(EMPRESA = {empresa} AND " + $"REVENDA = {revenda} AND " +
                                $"GRUPO = {grupo}) " +
                                "WHERE (" + $"{condition}) AND" + " GGM.MENU IS NULL ";

                conn.Execute(sql, new { });
            }
            catch (Exception e)
            {
                desfeito = true;
                conn.FazRollback();
                throw;
            }
            finally
            {
                if (!desfeito)
                    conn.FazCommit();
            }
        }


        /// <summary>
        /// Drops blocked codes, then deletes each remaining entry using that entry's own empresa,
        /// revenda and grupo. No single-group check is made, and an empty list just commits an
        /// empty transaction.
        /// </summary>
        public void RemoverGrupoMenu(IList<GerGrupoMenu> menus)
        {
            var menusIdsBloqueados = menusBloqueadosParaRemover.Select(m => m.Menu).ToList();

            menus = menus.Where(m => !menusIdsBloqueados.Contains(m.Menu)).ToList();

            Conexao conn = new Conexao();

            conn.IniciaTransacao();
            bool desfeito = false;

            try
            {
                foreach (var menu in menus)
                {
                    string sql = "DELETE FROM GER_GRUPO_MENU WHERE EMPRESA=:empresa AND REVENDA=:revenda AND GRUPO=:grupo AND MENU = :menu";

                    conn.Execute(sql, new { empresa = menu.Empresa, revenda = menu.Revenda, grupo = menu.Grupo, menu = menu.Menu });
                }
            }
            catch (Exception)
            {
                desfeito = true;
                conn.FazRollback();
                throw;
            }
            finally
            {
                if (!desfeito)
                    conn.FazCommit();
            }
        }

        /// <summary>
        /// Replaces the destination user's grants in one empresa and revenda with the group's
        /// grants there. The delete runs first, so a group with no rows leaves the user with none.
        /// Privileges are copied from the group, and POP_UP is set to NULL.
        /// </summary>
        public void CopiarMenusGrupoParaUsuario(CopiarMenusGrupoParaUsuarioRequest request)
        {
            Conexao conn = new Conexao();

            conn.IniciaTransacao();
            bool desfeito = false;

            try
            {
                string sql = "DELETE FROM GER_USUARIO_MENU WHERE USUARIO = :usuario AND EMPRESA = :empresa AND REVENDA = :revenda";

                conn.Execute(sql, new { usuario = request.UsuarioDestino, empresa = request.Empresa, revenda = request.Revenda });

                sql = "INSERT INTO GER_USUARIO_MENU (EMPRESA, REVENDA, USUARIO, MENU, PRIVILEGIO, POP_UP) " +
                                "SELECT " +
                                "GGM.EMPRESA, " +
                                "GGM.REVENDA, " +
                                $"{request.UsuarioDestino} AS USUARIO, " + // Definir USUARIO de Destino
                                "GGM.MENU, " +
                                "GGM.PRIVILEGIO, " +
                                "NULL as POP_UP " +
                                "FROM GER_GRUPO_MENU GGM WHERE GGM.GRUPO = :grupo AND GGM.EMPRESA = :empresa AND GGM.REVENDA = :revenda";

                conn.Execute(sql, new { grupo = request.Grupo, empresa = request.Empresa, revenda = request.Revenda });
            }
            catch (Exception)
            {
                desfeito = true;
                conn.FazRollback();
                throw;
            }
            finally
            {
                if (!desfeito)
                    conn.FazCommit();
            }
        }

        /// <summary>
        /// Copies a user's grants from the source empresa and revenda to each destination listed in
        /// EmpresaRevendaDestino, all in one transaction. The format is "empresa.revenda" pairs
        /// separated by ';', so "1.2;3.4" yields destinations (1,2) and (3,4).
        /// </summary>
        public void CopiarMenusUsuarioFilial(CopiarMenusUsuarioFilialRequest request)
        {
            if (string.IsNullOrEmpty(request.EmpresaRevendaDestino))
            {
                // A null or empty destination string does nothing and opens no transaction.
                return;
            }

            var st = DbContext.IniciaTransacao();
            bool desfeito = false;

            try
            {
                string[] listaEmpresaRevenda = request.EmpresaRevendaDestino.Split(";");
                foreach (string empresaRevenda in listaEmpresaRevenda)
                {
                    // An entry without a '.' (for example an empty entry after a trailing ';') has
                    // no values[1]. That throws IndexOutOfRangeException, which rolls back every
                    // destination.
                    string[] values = empresaRevenda.Split(".");
                    var empresaDestino = values[0].ToInt();
                    var revendaDestino = values[1].ToInt();

                    string sql = "DELETE FROM GER_USUARIO_MENU WHERE USUARIO = :usuario AND EMPRESA = :empresa AND REVENDA = :revenda";

                    // The destination's existing grants are deleted before the copy, so the
                    // destination ends with exactly the source's rows.
                    DbContext.Execute(sql, new { usuario = request.Usuario, empresa = empresaDestino, revenda = revendaDestino }, st);

                    sql = "INSERT INTO GER_USUARIO_MENU (EMPRESA, REVENDA, USUARIO, MENU, PRIVILEGIO, POP_UP) " +
                               "SELECT " +
                               $"{empresaDestino} AS EMPRESA, " + // Definir EMPRESA de Destino
                               $"{revendaDestino} AS REVENDA, " + // Definir REVENDA de Destino
                               $"{request.Usuario} AS USUARIO, " + // Definir USUARIO de Destino
                               "GUM.MENU, " +
                               "GUM.PRIVILEGIO, " +
                               "GUM.POP_UP " +
                               "FROM GER_USUARIO_MENU GUM WHERE GUM.USUARIO = :usuario AND GUM.EMPRESA = :empresa AND GUM.REVENDA = :revenda";

                    DbContext.Execute(sql, new { usuario = request.Usuario, empresa = request.Empresa, revenda = request.Revenda }, st);
                }
            }
            catch (Exception)
            {
                desfeito = true;
                DbContext.RollbackTransaction(st);
                throw;
            }
            finally
            {
                if (!desfeito)
                    DbContext.CommitTransaction(st);
            }
        }

        /// <summary>
        /// Configures a single-choice selector over all menus, with code and description ordered by
        /// code. It runs it with execute and returns the component so the caller can read the
        /// selection.
        /// </summary>
        public Utils.CNPComponentes.SelRegistro SelRegistroMenuPai()
        {
            string sql = "SELECT\r\n\t\r\n                                                 MENU Menu,\r\n\t\r\n                                                 DES_MENU Des_menu\r\n                                         \r\n                                            FROM\r\n\t\r\n                                                GER_MENU\r\n\t\r\n                                            ORDER BY\r\n\t\r\n                                                MENU";
            Utils.CNPComponentes.SelRegistro registro = new Utils.CNPComponentes.SelRegistro
            {
                fCampoChave = "Cód.;Descrição",
                fCaption = "Selecione um Menu",
                fSeparadorRegistro = ",",
                fChaveTipoString = false,
                Colunas = new string[] { "Cód.", "Descrição" },
                fCommandText = sql,
                fMultiplaEscolha = false,
                fIndice = 0
            };

            registro.execute();

            return registro;
        }

        /// <summary>
        /// Returns the given code followed by all of its descendants in depth-first order. Example:
        /// 980000 yields [980000, 982000, 983000, 984000], with sibling order as the query returns
        /// it.
        /// </summary>
        public List<int> GetMenuCodes(int parentMenuId)
        {
            List<int> menuCodes = new List<int>();
            GetMenuCodesRecursive(parentMenuId, menuCodes);
            return menuCodes;
        }

        /// <summary>
        /// Adds the node before recursing, so parents always precede their children. The walk runs
        /// one query per node and assumes MENU_PAI links form a tree; a cycle would recurse until
        /// the stack overflows.
        /// </summary>
        private void GetMenuCodesRecursive(int menuId, List<int> menuCodes)
        {
            menuCodes.Add(menuId);

            // Only MENU is selected, so every other property of these GerMenu objects stays at its
            // default.
            foreach (var submenu in DbContext.Query<GerMenu>("SELECT MENU FROM GER_MENU WHERE MENU_PAI = :MenuPai", new { MenuPai = menuId }).ToList())
            {
                GetMenuCodesRecursive(submenu.Menu, menuCodes);
            }
        }

        /// <summary>
        /// Returns true when FuncoesGerais grants access. Otherwise it throws a 412 error showing
        /// the menu's path from the root. Example: menu 19000 under 10000 gives "19000 -
        /// Configuração &gt; Sair".
        /// </summary>
        public bool ObterPermissaoMenuUsuario(int empresa, int revenda, int usuario, int menu)
        {
            if (!new FuncoesGerais().PermissaoMenu(menu, empresa, revenda, usuario))
            {
                var listMenus = MontaListaDeMenus(menu);
                throw new BeltaroException(String.Format("Sem permissão de acesso ao menu. \r\nMenu: [{0}]", $"{menu} - {string.Join(" > ", listMenus)}"), null, 412);
            }
            return true;
        }

        /// <summary>
        /// Recurses to the parent before adding its own description, so the list runs from root to
        /// leaf. The optional list lets each recursive call append to the same instance.
        /// </summary>
        private List<string> MontaListaDeMenus(int menu, List<string> lista = null)
        {
            lista = lista == null ? new List<string>() : lista;
            var menuObj = ObterMenuPorId(menu);

            if (menuObj.MenuPai.HasValue)
                MontaListaDeMenus(menuObj.MenuPai.Value, lista);

            lista.Add(menuObj.DesMenu);
            return lista;
        }
    }
}
