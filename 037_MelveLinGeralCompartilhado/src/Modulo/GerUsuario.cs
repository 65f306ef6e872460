/*
 * Reads and updates user records in GER_USUARIO and the tables linked to them (branch access,
 * salespeople, departments, menus) for the rest of the application. Most public methods follow one
 * of two patterns: they build a SQL text plus a comma-separated list of preselected keys and hand
 * both to a SelRegistro, which is executed before being returned; or they run a query through the
 * Conexao singleton or the inherited DbContext and map the rows to models. The password change
 * runs in a fixed order: AlteraSenhaUsuario validates the request, PreparaSenha loads the policy,
 * and TrocaSenha checks the current password, strength and history before writing and logging the
 * new encrypted value.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Geral.Cadastro.Usuarios;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Models;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Compartilhado;
using MelveLin.Geral.Modulos;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Geral;
using MelveLin.Veiculo.Modulo;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Faturamento.Modulo;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using MelveLin.Infra.Modulos;

namespace MelveLin.Geral.Compartilhado.Modulo
{
    /// <summary>
    /// Stateless apart from the two helper modules below, so one instance can serve any number of
    /// calls; every query goes through the connection members inherited from BaseModulo or through
    /// Conexao.GetInstance().
    /// </summary>
    public class GerUsuario : BaseModulo
    {
        /// <summary>
        /// Used only by ReturnSelecionadosVeiBonus to find which users already belong to a bonus,
        /// so those users start out selected.
        /// </summary>
        private VeiBonusUsuarioModulo BonusUsuarioModulo = new VeiBonusUsuarioModulo();
        /// <summary>
        /// Used only by ReturnSelecionadosUsuarios to read the approver list stored on a payment
        /// condition.
        /// </summary>
        private FatCondicoesPagamentoModulo CondicaoPagamentoModulo = new FatCondicoesPagamentoModulo();

        /// <summary>
        /// Opens a multi-choice selector over the users linked to one empresa/revenda pair; the
        /// users already stored on the payment condition are preselected, and the stored text is
        /// passed on without any change.
        /// </summary>
        public SelRegistro SelecionarUsuario(int empresa, int revenda, int condicao)
        {
            var sql = @$"  	SELECT GU.USUARIO, GU.LOGIN, GU.NOME
                                    FROM GER_USUARIO GU
  	                                JOIN GER_USUARIO_REVENDA GUR ON GUR.USUARIO= GU.USUARIO
  	                                WHERE GUR.EMPRESA={empresa} AND GUR.REVENDA ={revenda}
  	                                ORDER BY GU.USUARIO";

            // Must be a comma-separated list of codes, because fSeparadorRegistro is "," and the
            // selector matches these against the "Código" key column.
            var selecionados = this.ReturnSelecionadosUsuarios(empresa, condicao);
            var selectRegister = new SelRegistro { fMultiplaEscolha = true, fCommandText = sql, fCampoChave = "Código", Colunas = new string[] { "Código", "Login", "Nome" }, fSeparadorCampo = ";", fSeparadorRegistro = ",", fSelecionados = selecionados };
            selectRegister.execute();

            return selectRegister;
        }

        /// <summary>
        /// Lists every user with a non-negative code, sorted by login; the key column "Usuario" is
        /// the second one returned, so selection matches on the numeric code and not on the login.
        /// </summary>
        public SelRegistro SelecionarUsuarioVeiBonus(VeiRequestUsuario filtro)
        {
            var sql = $" select LOGIN, USUARIO\n                                               from GER_USUARIO \n                                              where USUARIO >= 0 order by LOGIN";

            var selecionados = this.ReturnSelecionadosVeiBonus(filtro.Empresa, filtro.Bonus);
            var selectRegister = new SelRegistro { fMultiplaEscolha = true, fCommandText = sql, fCampoChave = "Usuario", Colunas = new string[] { "Login", "Usuario" }, fSeparadorCampo = ";", fSeparadorRegistro = ",", fSelecionados = selecionados };
            selectRegister.execute();

            return selectRegister;
        }

        /// <summary>
        /// Builds the preselection string for the bonus selector by joining the user codes of every
        /// user linked to the bonus. An empty list gives null, not an empty string.
        /// </summary>
        public string ReturnSelecionadosVeiBonus(int empresa, int bonus)
        {
            string selecionados = null;
            var listaBonusUsuario = this.BonusUsuarioModulo.ObterUsuarioEmpresaBonus(empresa, bonus);
            foreach (var item in listaBonusUsuario)
            {
                // Each code is prefixed with a comma, so users 5 and 8 give ",5,8" at this point.
                selecionados = selecionados + "," + item.Usuario.ToString();
            }

            // Drops only the first character, the leading comma, so ",5,8" becomes "5,8"; the null
            // check skips this when the loop never ran.
            if (selecionados != null) selecionados = selecionados.Remove(0, 1);

            return selecionados;
        }

        /// <summary>
        /// Returns the condition's UsuarioAprovCondPortaria text as it is stored; a missing
        /// condition or a blank value gives null, which leaves nothing preselected.
        /// </summary>
        public string ReturnSelecionadosUsuarios(int empresa, int condicao)
        {
            string selecionados = null;
            var listaUsuarios = this.CondicaoPagamentoModulo.ObterDetalheCondicoesPagamento(empresa, condicao);
            if (listaUsuarios != null && !string.IsNullOrWhiteSpace(listaUsuarios.UsuarioAprovCondPortaria))
            {
                selecionados = listaUsuarios.UsuarioAprovCondPortaria;
            }

            return selecionados;
        }

        /// <summary>
        /// Same user query as SelecionarUsuario, but the preselection comes from the approvers
        /// registered for one department in OFI_DEPARTAMENTO_USUARIO_APROV.
        /// </summary>
        public SelRegistro SelecionarUsuariosAprovadores(
            int empresa,
            int revenda,
            int departamento)
        {
            var usuariosAprovadoresSelecionados = UsuariosAprovadoresSelecionados(empresa, revenda, departamento);
            // A null approver list becomes an empty string; otherwise the codes are joined with
            // commas, so approvers 3 and 12 give "3,12".
            var selecionados = usuariosAprovadoresSelecionados == null ? "" : string.Join(',', usuariosAprovadoresSelecionados.Select(usuario => usuario.Usuario));

            var selectRegister = new SelRegistro
            {
                fMultiplaEscolha = true,
                fCommandText = @$"SELECT GU.USUARIO, GU.LOGIN, GU.NOME
                                  FROM GER_USUARIO GU
  	                              JOIN GER_USUARIO_REVENDA GUR ON GUR.USUARIO= GU.USUARIO
  	                              WHERE GUR.EMPRESA = {empresa} AND GUR.REVENDA = {revenda}
  	                              ORDER BY GU.USUARIO",
                fCampoChave = "Código",
                Colunas = new string[] { "Código", "Nome" },
                fSeparadorCampo = ";",
                fSeparadorRegistro = ",",
                fSelecionados = selecionados
            };

            selectRegister.execute();

            return selectRegister;
        }

        /// <summary>
        /// Returns the approvers of one department with login, code and name; users without a
        /// matching approval row are excluded by the inner join.
        /// </summary>
        public List<BuscaUsuario> UsuariosAprovadoresSelecionados(
            int empresa,
            int revenda,
            int departamento)
        {
            var sql = $@"Select GU.LOGIN as Login,
                                        GU.USUARIO as Usuario,
                                        GU.NOME as Nome
                            from GER_USUARIO GU inner join
                            OFI_DEPARTAMENTO_USUARIO_APROV OUA on(GU.USUARIO = OUA.USUARIO)
                            where OUA.EMPRESA = {empresa} and OUA.REVENDA = {revenda}
                            and OUA.DEPARTAMENTO = {departamento}";

            return Conexao.GetInstance().ObterLista<BuscaUsuario>(sql, false);
        }

        /// <summary>
        /// Builds the filter step by step: "1 = 1" gives every optional condition a WHERE clause to
        /// start with "and".
        /// </summary>
        public List<BuscaUsuario> ObterUsuarios(string status, int? usuario, bool? ativo = null)
        {
            var sql = new StringBuilder();
            sql.Append(@"Select    GU.LOGIN as Login,
                                    GU.USUARIO as Usuario,
                                    GU.NOME as Nome
                          From GER_USUARIO GU 
                          Where 1 = 1 ");

            // A null or whitespace status adds no filter, so every status is returned.
            if (!string.IsNullOrWhiteSpace(status))
            {
                sql.Append(" and GU.STATUS = :status ");
            }

            if (usuario != null)
            {
                sql.Append(" and GU.USUARIO = :usuario ");
            }

            // Only an explicit true filters on ATIVO = 'S'; false and null both leave inactive
            // users in the result.
            if (ativo == true)
            {
                sql.Append(" and GU.ATIVO = 'S' ");
            }

            // Both parameters are always bound, even when their conditions were not appended to
            // the text.
            return DbContext.ObterLista<BuscaUsuario>
                (sql.ToString(),
                new { status, usuario });
        }

        /// <summary>
        /// Returns login, code and name for a single user code through DbContext.Obter.
        /// </summary>
        public BuscaUsuario ObterUsuario(int usuario)
        {
            string sql = @"Select GU.LOGIN as Login,
                                        GU.USUARIO as Usuario,
                                        GU.NOME as Nome
                            from GER_USUARIO GU 
                            where GU.USUARIO = :usuario ";

            return DbContext.Obter<BuscaUsuario>(sql, new { usuario });
        }

        /// <summary>
        /// Builds a selector of active users, limited to the given companies and, when both lists
        /// are given, to the given branches. It can also add an extra -1 "NENHUM" entry.
        /// </summary>
        public SelRegistro SelecionarUsuarioEmpresas(string empresas, string revendas, int? usuario, bool incluiOpcaoNenhum = false, bool multiplaEscolha = true)
        {
            // Produces either a bare "WHERE " or a join plus company filter ending in "AND ", so
            // the COALESCE condition appended later always completes a valid clause. Example:
            // empresas "1,2" gives "JOIN ... WHERE GUR.EMPRESA IN (1,2) AND ".
            string sql = (string.IsNullOrEmpty(empresas) ? "WHERE " : "JOIN GER_USUARIO_REVENDA GUR ON (GUR.USUARIO = GU.USUARIO) WHERE GUR.EMPRESA IN (" + ListaNumerica(empresas) + ") AND ");

            // The branch filter refers to the GUR alias, which only exists when the join above was
            // added, so revendas are ignored when empresas is empty.
            if (!string.IsNullOrEmpty(revendas) && !string.IsNullOrEmpty(empresas))
            {
                sql += " GUR.REVENDA IN (" + ListaNumerica(revendas) + ") AND ";
            }

            // UNION removes duplicates, so although the constant row is produced once per
            // GER_USUARIO row, only one -1 row reaches the result.
            string unionNenhum = (incluiOpcaoNenhum ? " UNION SELECT -1, 'NENHUM', 'NENHUM' FROM GER_USUARIO " : "");
            // ORDER BY 1 sorts on the numeric USUARIO column, which also places the union's -1 row
            // among the user codes by value.
            var sqlRegister = $@"  	SELECT GU.USUARIO, GU.LOGIN, GU.NOME
                                    FROM GER_USUARIO GU
  	                                {sql} COALESCE(GU.ATIVO, 'S') = 'S'
                                    {unionNenhum}
  	                                ORDER BY 1 ";

            // Worked cases: usuario 7 with the NENHUM option gives "-1, 7"; usuario 7 without it
            // gives "7"; no usuario with the option gives "-1"; neither gives "". The ", "
            // separator matches fSeparadorRegistro below.
            var selecionadosDefault = (usuario != null ? (incluiOpcaoNenhum ? "-1, " + usuario.ToString() : usuario.ToString()) : (incluiOpcaoNenhum ? "-1" : ""));
            var selectRegister = new SelRegistro { fMultiplaEscolha = multiplaEscolha, fCommandText = sqlRegister, fCampoChave = "Código", Colunas = new string[] { "Código", "Login", "Nome" }, fCaption = "Selecione os Usuários de referência (ou não selecione nenhum para buscar todos)", fSeparadorCampo = ".", fSeparadorRegistro = ", ", fSelecionados = selecionadosDefault };
            selectRegister.execute();

            return selectRegister;
        }

        /// <summary>
        /// Normalises a comma-separated list of numbers before it is placed inside SQL IN clauses.
        /// Blank input is returned unchanged; any entry that is not an integer makes long.Parse
        /// throw FormatException.
        /// </summary>
        private static string ListaNumerica(string valores)
        {
            if (string.IsNullOrWhiteSpace(valores))
                return valores;

            // Empty entries are discarded and the rest are trimmed, parsed with the invariant
            // culture and rejoined, so " 1, 2,,3" becomes "1,2,3".
            return string.Join(",", valores
                .Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                .Select(valor => long.Parse(valor, System.Globalization.CultureInfo.InvariantCulture)));
        }

        /// <summary>
        /// Returns true only when the user's HABILITAR_PJ_PROSPECT is exactly "S"; no row, a null
        /// or an empty value, or any other text all give false.
        /// </summary>
        public bool HabilitarPjProspect(int Usuario)
        {
            try
            {
                bool habilitarPJ = false;

                string sql = $@"Select HABILITAR_PJ_PROSPECT
                              from GER_USUARIO
                             where USUARIO = {Usuario}";

                DataSet retorno = Conexao.GetInstance().GetData(sql);

                // Checks that a row exists and that the value is not empty before comparing it, so
                // a missing user falls through to the false default.
                if (retorno.Tables[0].Rows.Count > 0 && !String.IsNullOrEmpty(retorno.Tables[0].Rows[0]["HABILITAR_PJ_PROSPECT"].ToString()))
                {
                    habilitarPJ = retorno.Tables[0].Rows[0]["HABILITAR_PJ_PROSPECT"].ToString() == "S" ? true : false;
                }

                return habilitarPJ;
            }
            catch (Exception ex)
            {

                // Any failure, including the database call, is rethrown as a plain Exception whose
                // message carries the original message at the end.
                throw new Exception("Falha ao verificar se habilitado os campos para registro da PJ/PF. " + ex.Message);
            }


        }

        /// <summary>
        /// Reads the GERENTE column as a decimal, since the column may come back as a numeric type,
        /// and converts it to int; a null manager gives null.
        /// </summary>
        public static int? BuscaGerente(int usuario)
        {
            var sql = $"select GERENTE from GER_USUARIO where USUARIO = {usuario}";
            var gerente = Conexao.GetInstance().GetScalar<decimal?>(sql, typeof(decimal));

            if (gerente != null)
                return Convert.ToInt32(gerente.Value);
            else
                return null;
        }

        /// <summary>
        /// Resolves the manager in one statement through a subquery; when the user has no GERENTE,
        /// the subquery yields null, no row matches and the result is whatever Obter returns for an
        /// empty query.
        /// </summary>
        public BuscaUsuario ObterGerente(int usuario)
        {
            var sql =
                @"select GU.LOGIN as Login,
                               GU.USUARIO as Usuario,
                               GU.NOME as Nome
                          from GER_USUARIO GU
                         where USUARIO = (select GERENTE from GER_USUARIO where USUARIO = :usuario)";

            return DbContext.Obter<BuscaUsuario>(sql, new { usuario });
        }

        /// <summary>
        /// Returns the raw STATUS value of one user as a string scalar; BuscaNome, BuscaLogin and
        /// BuscaEmail follow the same single-column pattern.
        /// </summary>
        public static string BuscaStatus(int Usuario)
        {
            var sql = $"select STATUS from GER_USUARIO where USUARIO = {Usuario}";
            return Conexao.GetInstance().GetScalar<string>(sql);
        }

        public static string BuscaNome(int Usuario)
        {
            var sql = $"select NOME from GER_USUARIO where USUARIO = {Usuario}";
            return Conexao.GetInstance().GetScalar<string>(sql);
        }

        public static string BuscaLogin(int usuario)
        {
            var sql = $"Select LOGIN from GER_USUARIO where USUARIO = {usuario} ";
            return Conexao.GetInstance().GetScalar<string>(sql);
        }

        public static string BuscaEmail(int usuario)
        {
            var sql = $"Select EMAIL from GER_USUARIO where USUARIO = {usuario} ";
            return Conexao.GetInstance().GetScalar<string>(sql);
        }

        /// <summary>
        /// Returns login and code for every user with no filter; Nome is not selected, so it stays
        /// at its default in the models.
        /// </summary>
        public List<BuscaUsuario> UsuariosLog()
        {
            var sql = @"Select LOGIN as Login,
                                        USUARIO as Usuario
                                  from GER_USUARIO ";

            return Conexao.GetInstance().ObterLista<BuscaUsuario>(sql, false);
        }

        /// <summary>
        /// Lists active users that can receive a forwarded item, optionally limited to salespeople
        /// of the given branch plus the calling user.
        /// </summary>
        public List<UsuarioInfoModel> ObterUsuariosEncaminhar(int Empresa, int Revenda, int Usuario, bool ApenasVendedores)
        {
            // DISTINCT is needed because a user joined to GER_USUARIO_REVENDA and FAT_VENDEDOR can
            // produce one row per branch or salesperson record.
            var sql = @"SELECT DISTINCT GU.usuario Usuario,
                                                GU.login Login,
                                                GU.nome Nome
                                FROM   ger_usuario GU,
                                       ger_usuario_revenda GUR
                                       LEFT JOIN fat_vendedor FV
                                              ON( FV.empresa = GUR.empresa
                                                  AND FV.revenda = GUR.revenda
                                                  AND FV.usuario = GUR.usuario )
                                WHERE  GU.usuario = GUR.usuario ";

            if (ApenasVendedores == true)
            {
                // A user qualifies either as an active 'V' salesperson of this empresa/revenda
                // whose department has identification 'V', or as the user passed in, so the caller
                // always stays in their own list.
                sql += @" AND ( ( FV.funcao = 'V'
                               AND COALESCE (FV.ativo, 'S') = 'S'
                               AND (( FV.empresa = :Empresa
                                      AND FV.revenda = :Revenda ))
                               AND FV.departamento IN (SELECT DP.departamento
                                                       FROM   ger_departamento DP
                                                       WHERE  DP.empresa = FV.empresa
                                                              AND DP.revenda = FV.revenda
                                                              AND DP.departamento =
                                                                  FV.departamento
                                                              AND DP.identificacao = 'V') )
                              OR ( GU.usuario = :Usuario ) )";
            }
            // Appended in both branches, so inactive users are excluded whether or not
            // ApenasVendedores is set; a null ATIVO counts as active.
            sql += @"AND COALESCE(GU.ativo, 'S') = 'S'
                            ORDER  BY nome";
            return DbContext.ObterLista<UsuarioInfoModel>(sql, new { Empresa, Revenda, Usuario });
        }

        /// <summary>
        /// Returns one user only when it has at least one GER_USUARIO_REVENDA row, because the
        /// WHERE clause links the two tables; DISTINCT collapses the repeated rows from several
        /// branches into one.
        /// </summary>
        public UsuarioInfoModel ObtemUsuarioEncaminhadoUnico(int usuario)
        {
            var sql = @"SELECT DISTINCT GU.usuario Usuario,
                                                GU.nome Nome
                                FROM   ger_usuario GU,
                                       ger_usuario_revenda GUR
                                       LEFT JOIN fat_vendedor FV
                                              ON( FV.empresa = GUR.empresa
                                                  AND FV.revenda = GUR.revenda
                                                  AND FV.usuario = GUR.usuario )
                                WHERE GU.usuario = GUR.usuario 
                                  AND GU.USUARIO = :usuario";

            return DbContext.Obter<UsuarioInfoModel>(sql, new { usuario });
        }

        /// <summary>
        /// Returns the CNPJs of the branches where the user may open the given menu. If that yields
        /// nothing, it falls back to the CNPJ of the current empresa/revenda, so the list is never
        /// empty while that branch exists.
        /// </summary>
        public List<string> BuscaRevendasAcessoUsuarioMenu(int empresa, int revenda, int usuario, int menu)
        {
            try
            {
                // Called inside the try block, so an error while reading the group is also
                // reported with the menu-specific message below.
                int grupo = BuscaGrupoUsuario(usuario);
                string sql = "";

                // User 0 or group 0 gets every branch CNPJ without checking GER_USUARIO_MENU.
                if (usuario == 0 || grupo == 0)
                {
                    sql = "select CNPJ from GER_REVENDA";
                }
                else
                {
                    sql =
                        @"select GR.CNPJ
                              from GER_USUARIO GU
                             inner join GER_USUARIO_MENU GUM on (GU.USUARIO = GUM.USUARIO)
                             inner join GER_REVENDA GR on (GUM.EMPRESA = GR.EMPRESA and
                                                           GUM.REVENDA = GR.REVENDA)
                             where GU.USUARIO = :usuario
                               and GUM.MENU = :menu";
                }

                // The anonymous object holds both parameters for either query; the query for all
                // branches simply does not use them.
                List<string> revendas = DbContext.Query<string>(sql, new { usuario, menu });

                // Applies to both paths, although in practice the empty case comes from the menu
                // query when the user has no GER_USUARIO_MENU row for this menu.
                if (revendas.Count == 0)
                {
                    sql = "select CNPJ from GER_REVENDA where EMPRESA = :empresa and REVENDA = :revenda";

                    revendas =
                        DbContext.Query<string>(sql, new { empresa, revenda, usuario, menu });
                }

                return revendas;
            }
            catch (Exception)
            {
                // The original exception is replaced, so only the menu number is reported to the
                // caller.
                throw new BeltaroException($"Erro ao consultar revendas de acesso do usuário ao menu {menu}");
            }
        }

        /// <summary>
        /// A null EMAIL is turned into an empty string by coalesce in SQL, so a user without e-mail
        /// yields "" rather than null.
        /// </summary>
        public string BuscaEmailUsuario(int Usuario)
        {
            try
            {
                string sql =
                    @"select coalesce(EMAIL, '') EMAIL
                                 from GER_USUARIO
                               	where USUARIO = :Usuario";

                return DbContext.Obter<string>(sql, new { Usuario });
            }
            catch (Exception)
            {
                throw new BeltaroException("Erro ao consultar e-mail do usuário.");
            }
        }

        /// <summary>
        /// Reads GRUPO as an int scalar; BuscaRevendasAcessoUsuarioMenu treats 0 here as
        /// unrestricted access.
        /// </summary>
        public int BuscaGrupoUsuario(int Usuario)
        {
            try
            {
                string sql = "select GRUPO\n                                 from GER_USUARIO\n                               	where USUARIO = :Usuario";

                return DbContext.ObterScalar<int>(sql, new { Usuario });
            }
            catch (Exception)
            {
                throw new BeltaroException("Erro ao consultar grupo do usuário.");
            }
        }

        /// <summary>
        /// The Usuario field of each returned model is filled with the salesperson code FV.VENDEDOR
        /// and Nome with the salesperson's name, not the user's. Only salespeople with a positive
        /// code are listed.
        /// </summary>
        public List<UsuarioInfoModel> ObterUsuariosRespQuestionario(int Empresa, int Revenda)
        {
            string sql =
                @" select
                                     FV.VENDEDOR as Usuario,
                                     GU.LOGIN as Login,
                                     FV.NOME as Nome
                                from GER_USUARIO GU,
                                     FAT_VENDEDOR FV
                               where GU.USUARIO = FV.USUARIO
                                 and FV.EMPRESA = :Empresa
                                 and FV.REVENDA = :Revenda 
                                 and FV.VENDEDOR > 0
                               order by FV.VENDEDOR ";

            return DbContext.ObterLista<UsuarioInfoModel>(sql, new { Empresa, Revenda });
        }

        /// <summary>
        /// Loads login data for one user. Admin is computed in SQL as the text 'true' only when
        /// GRUPO is 0; a null GRUPO becomes -1 and therefore 'false'.
        /// </summary>
        public CadastroUsuarioLogin ObterCadastroUsuarioLogin(int usuario, bool descriptografarSenha = false, int empresa = 0, int revenda = 0)
        {
            var sql = $@"Select USUARIO,
                                   LOGIN,
                                   SENHA,
                                   EMAIL,
                                   case when COALESCE(GRUPO, -1) = 0 then 'true' else 'false' end as Admin
                              from GER_USUARIO
                             where USUARIO = {usuario} ";

            var result = Conexao.GetInstance().Obter<CadastroUsuarioLogin>(sql);

            // Decryption happens only when it is requested, both empresa and revenda are positive,
            // a row was found and the stored password is not empty; otherwise Senha stays
            // encrypted.
            if (descriptografarSenha && empresa > 0 && revenda > 0 && result != null && !string.IsNullOrEmpty(result.Senha))
            {
                result.Senha = BeltaroUtilsComponentes.DeCript(result.Senha);
                int criterioSenha = GerRevendaModulo.BuscaGerRevenda(empresa, revenda, "CRITERIO_SEGURANCA_SENHA").ToInt();

                // With the branch's CRITERIO_SEGURANCA_SENHA at 0 the decrypted password is
                // returned in lower case, matching the case-insensitive comparison TrocaSenha uses
                // for that level.
                if (criterioSenha == 0)
                    result.Senha = result.Senha.ToLower();
            }

            return result;
        }

        /// <summary>
        /// Maps the stored QUAL_VLR_DEFAULT character to an index: 'P' gives 0, 'M' gives 1, 'S'
        /// gives 2, and null or any other character gives -1.
        /// </summary>
        public int ObterQualValorDefault(int usuario)
        {
            var sql = $"SELECT QUAL_VLR_DEFAULT FROM GER_USUARIO WHERE USUARIO = :usuario";

            var qualValorDefault = DbContext.ObterScalar<char?>(sql, new { usuario });

            switch (qualValorDefault)
            {
                case 'P':
                    return 0;
                case 'M':
                    return 1;
                case 'S':
                    return 2;
            }

            return -1;
        }

        /// <summary>
        /// Opens a multi-choice selector of active users who are salespeople of the given company
        /// and branches, optionally limited by department identification.
        /// </summary>
        public SelRegistro SelRegistroUsuarioTipoOrigem(SelRegistroUsuarioOrigem pFiltro)
        {
            string sql = "";
            sql = " select USU.USUARIO, USU.NOME " +
                  "  from GER_USUARIO USU, FAT_VENDEDOR FV, GER_DEPARTAMENTO DEP " +
                  " where FV.USUARIO = USU.USUARIO " +
                  "   and FV.EMPRESA = DEP.EMPRESA " +
                  "   and FV.REVENDA = DEP.REVENDA " +
                  "   and FV.DEPARTAMENTO = DEP.DEPARTAMENTO ";

            var tipoDepartamento = "";
            // TipoVendedor 0 filters on department identification 'O' and 1 on 'V'; 2 or any other
            // value leaves tipoDepartamento empty, so no identification filter is added.
            switch (pFiltro.TipoVendedor)
            {
                case 0:
                    tipoDepartamento = "O";
                    break;
                case 1:
                    tipoDepartamento = "V";
                    break;
                case 2:
                    tipoDepartamento = "";
                    break;
                default:
                    break;
            }

            if (!string.IsNullOrEmpty(tipoDepartamento))
            {
                sql += "  and DEP.IDENTIFICACAO = '" + tipoDepartamento + "' ";
            }

            // Both possible preceding fragments end with a space, so "and FV.EMPRESA" joins
            // correctly; RevendasSelecionadas goes through ListaNumerica and must hold only
            // integers.
            sql +=
                    $"and FV.EMPRESA = {pFiltro.Empresa}" +
                    $"   and FV.REVENDA in ({ListaNumerica(pFiltro.RevendasSelecionadas)}) " +
                    "   and coalesce(USU.ATIVO,'S') = 'S' " +
                    " order by NOME  ";

            SelRegistro selectRegister = new SelRegistro();
            selectRegister.fChaveTipoString = false;
            selectRegister.fCaption = "Seleção de Usuários";
            selectRegister.fCampoChave = "Usuário";
            selectRegister.fSeparadorCampo = ";";
            selectRegister.fSeparadorRegistro = ",";
            selectRegister.fCommandText = sql;
            selectRegister.Colunas = new string[] { "Usuário", "Nome" };
            selectRegister.fIndice = 0;
            selectRegister.fMultiplaEscolha = true;
            selectRegister.fSelecionados = pFiltro.Selecionados;
            selectRegister.execute();

            return selectRegister;
        }

        /// <summary>
        /// Lists the active salespeople of one branch whose department has identification 'V'.
        /// Selection and description use the salesperson code and name, while the user code and
        /// login are only shown.
        /// </summary>
        public SelRegistro SelRegistroPreReservaVendedor(SelRegistroPreReservaVendedorRequest pFiltro, bool mutiplaEscolha = false)
        {
            SelRegistro selectRegister = new SelRegistro();
            selectRegister.fSeparadorCampo = ".";
            selectRegister.fSeparadorRegistro = ",";
            selectRegister.fChaveTipoString = false;
            selectRegister.fCampoChave = "Vend.";
            selectRegister.Colunas = new string[] { "Usu.", "Nome Usuário", "Vend.", "Nome Vendedor" };

            selectRegister.fCommandText = $@"select USU.USUARIO, USU.LOGIN, FVE.VENDEDOR, FVE.NOME 
                                            from GER_USUARIO USU 
                                      inner join FAT_VENDEDOR FVE on (USU.USUARIO = FVE.USUARIO)    
                                      inner join GER_DEPARTAMENTO DEP on (DEP.DEPARTAMENTO = FVE.DEPARTAMENTO and
                                                                          DEP.EMPRESA = FVE.EMPRESA and
                                                                          DEP.REVENDA = FVE.REVENDA and
                                                                          DEP.IDENTIFICACAO = 'V')
                                           where FVE.EMPRESA = {pFiltro.Empresa}
                                             and FVE.REVENDA = {pFiltro.Revenda}
                                             and coalesce(FVE.ATIVO, 'S') = 'S'
                                        ORDER BY USU.LOGIN ";
            selectRegister.fIndice = 0;
            selectRegister.fMultiplaEscolha = mutiplaEscolha;
            selectRegister.fSelecionados = pFiltro.Selecionados;
            selectRegister.fCampoChave = "Vend.";
            selectRegister.fCampoDescricao = "Nome Vendedor";
            selectRegister.execute();

            return selectRegister;
        }

        /// <summary>
        /// Resolves a CPF to a user code; no match, or a negative code, raises a BeltaroException
        /// that tells the operator which registration screen to update.
        /// </summary>
        public int ObterUsuarioPeloCPF(long cpf)
        {
            var sql = $"select gu.USUARIO as Usuario from GER_USUARIO gu where gu.CPF = {cpf}";

            var encontrouUsuario = this.DbContext.ExecuteScalar<int?>(sql);

            if (!encontrouUsuario.HasValue || encontrouUsuario < 0)
            {
                throw new BeltaroException($"[Erro 2824] Não encontrou um usuário para o CPF [{cpf}]. Favor, acesse o menu [Configuração -> Cadastros -> Menus/Usuários -> Usuários E Permissões] e atualize o cadastro do usuário que deve corresponde ao CPF informado.", "", null, 500);
            }

            return encontrouUsuario.Value;
        }

        /// <summary>
        /// Opens a user selector whose query and columns depend on indiceCase. The initializer sets
        /// the shared defaults, each case overrides only what differs, and 0 or any unlisted value
        /// uses the default branch.
        /// </summary>
        public SelRegistro GerUsuarioSelRegistro(GerUsuarioSelRegistroModel pFiltro, bool fMultiplaEscolha = false, int indiceCase = 0)
        {
            var selectRegister = new SelRegistro()
            {
                fChaveTipoString = false,
                fCampoChave = "Cód.",
                fCampoDescricao = "Nome",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                Colunas = new string[] { "Cód.", "Nome" },
                fIndice = 0,
                fMultiplaEscolha = fMultiplaEscolha,
                fSelecionados = pFiltro.Selecionados
            };

            switch (indiceCase)
            {
                case 1:
                    selectRegister.fCommandText =
                        @" select USUARIO,
                                                    NOME
                                               from GER_USUARIO 
                                              where USUARIO >= 0 order by NOME";

                    // Only this case treats the key as a string; all the others keep the numeric
                    // key set in the initializer.
                    selectRegister.fChaveTipoString = true;

                    break;

                case 2:
                    selectRegister.fCampoChave = "Vendedor";
                    selectRegister.Colunas = new string[] { "Vendedor", "Nome" };
                    selectRegister.fCampoDescricao = "Nome";
                    selectRegister.fCommandText =
                                     @" SELECT USU.USUARIO AVALIADOR, USU.LOGIN NOME 
                                                       FROM GER_USUARIO USU   
                                                       WHERE USU.ATIVO <> 'N'
                                                       ORDER BY USU.LOGIN ";
                    break;

                case 3:
                    selectRegister.fCampoChave = "Usuário";
                    selectRegister.fCampoDescricao = "Nome";
                    selectRegister.fCommandText =
                                   @" Select USUARIO, NOME from GER_USUARIO
                                                 where coalesce(ATIVO,'S') = 'S'
                                                 order by NOME";
                    selectRegister.Colunas = new string[] { "Usuário", "Nome" };
                    break;

                case 4:
                    selectRegister.fCampoChave = "Cód.";
                    selectRegister.fCampoDescricao = "Descrição";
                    selectRegister.fCommandText =
                                   @"SELECT USUARIO, LOGIN FROM GER_USUARIO
                                                  WHERE COALESCE(ATIVO, 'S') = 'S'
                                               ORDER BY LOGIN";
                    selectRegister.Colunas = new string[] { "Cód.", "Descrição" };
                    break;

                case 5:
                    selectRegister.fCommandText =
                                   @" select USUARIO, NOME, LOGIN
                                               from GER_USUARIO 
                                              where USUARIO >= 0 order by USUARIO";
                    selectRegister.fChaveTipoString = false;
                    selectRegister.fCampoDescricao = "Nome Usuário";
                    selectRegister.Colunas = new string[] { "Cód.", "Nome Usuário", "Login" };
                    selectRegister.fCampoChave = "Cód.";
                    break;

                case 6:
                    selectRegister.fCampoChave = "Cód.";
                    selectRegister.fCampoDescricao = "Nome Usuário";
                    selectRegister.fCommandText =
                                   @" Select USUARIO, NOME, LOGIN from GER_USUARIO
                                                 where coalesce(ATIVO,'S') = 'S'
                                                 order by USUARIO";
                    selectRegister.Colunas = new string[] { "Cód.", "Nome Usuário", "Login" };
                    break;

                default:
                    // Keeps the initializer's "Cód."/"Nome" columns and lists only users whose
                    // STATUS is 'G'.
                    selectRegister.fCommandText =
                                @" select USUARIO,
                                                    NOME
                                               from GER_USUARIO 
                                              where STATUS = 'G'";
                    break;
            }

            selectRegister.execute();

            return selectRegister;

        }

        /// <summary>
        /// Checks the request before any database access: the new password must not be blank, must
        /// match its confirmation exactly and, after trimming, must differ from the current one. It
        /// then builds a TrocaSenhaModel and runs the full change.
        /// </summary>
        public void AlteraSenhaUsuario(AlteraSenhaUsuarioRequest request)
        {
            if (string.IsNullOrEmpty(request.SenhaNova.Trim()))
            {
                throw new BeltaroException("Senha não pode estar em branco.");
            }

            if (request.SenhaNova != request.ConfirmacaoSenhaNova)
            {
                throw new BeltaroException("'Senha' e 'Confirma senha' devem ser iguais.");
            }

            if (request.SenhaNova.Trim() == request.SenhaAtual.Trim())
            {
                throw new BeltaroException("Nova Senha não pode ser igual Senha Atual.");
            }

            TrocaSenhaModel trocaSenha = new TrocaSenhaModel();
            trocaSenha.Usuario = request.Usuario;
            var preparaSenha = this.PreparaSenha();
            // When no policy row exists, strength level and history count fall back to 0 and
            // UsaControleSenhas stays null, which disables both checks in TrocaSenha.
            trocaSenha.ForcaSenha = preparaSenha?.CriterioSegurancaSenha ?? default;
            trocaSenha.UsaControleSenhas = preparaSenha?.UsaControleSenhas;
            trocaSenha.NroSenhas = preparaSenha?.NroSenhasUtilizadas ?? default;
            trocaSenha.SenhaAtual = request.SenhaAtual;
            trocaSenha.SenhaNova = request.SenhaNova;

            this.TrocaSenha(trocaSenha);
        }

        /// <summary>
        /// Always reads the password policy from the GER_REVENDA row with EMPRESA 1 and REVENDA 1,
        /// whatever branch the user is working in.
        /// </summary>
        public PreparaSenhaModel PreparaSenha()
        {
            var sql = @"select CRITERIO_SEGURANCA_SENHA CriterioSegurancaSenha,
                       USA_CONTROLE_SENHAS UsaControleSenhas, 
                       NRO_SENHAS_UTILIZADAS NroSenhasUtilizadas, 
                       LIMITE_SENHAS_DIGITADAS LimiteSenhasDigitadas
                  from GER_REVENDA 
                 where EMPRESA = 1
                   and REVENDA = 1 ";

            return DbContext.Obter<PreparaSenhaModel>(sql);
        }

        /// <summary>
        /// Verifies the current password, applies the strength and history rules, writes the
        /// encrypted new password and records it in the history. It mutates the model it receives:
        /// SenhaAtual may be upper-cased and SenhaNova ends up encrypted.
        /// </summary>
        public bool TrocaSenha(TrocaSenhaModel model)
        {
            string sql;
            string senhaAtual;

            var senha = this.DbContext.ExecuteScalar<string>(@"SELECT SENHA FROM GER_USUARIO WHERE USUARIO = :Usuario ", model);

            // At level 0 the comparison ignores case: the stored value is decrypted, upper-cased
            // and re-encrypted, and the typed current password is upper-cased too, so "abc"
            // matches a stored "ABC".
            if (model.ForcaSenha == 0)
            {
                senhaAtual = BeltaroUtilsComponentes.Cript(BeltaroUtilsComponentes.DeCript(senha).ToUpper());
                model.SenhaAtual = model.SenhaAtual.ToUpper();
            }
            else
            {
                senhaAtual = senha;
            }

            // Works by encrypting the typed password and comparing ciphertexts, which depends on
            // Cript giving the same output for the same input.
            if ((BeltaroUtilsComponentes.Cript(model.SenhaAtual)) != senhaAtual)
            {
                throw new BeltaroException("Senha atual não é válida.");
            }

            if (string.IsNullOrEmpty(model.SenhaNova.Trim()))
            {
                throw new BeltaroException("Senha não pode estar em branco.");
            }

            if (model.ForcaSenha > 0)
            {
                // Level 1 needs ForcaDaSenha of at least 1 ("Média") and level 2 at least 2
                // ("Forte"); any other positive level applies no strength check.
                if (model.ForcaSenha == 1)
                {
                    if (CNPUtils.ForcaDaSenha(model.SenhaNova) < 1)
                    {
                        throw new BeltaroException(string.Format("Nível mínimo de segurança da senha exigido deve ser igual ou superior a [{0}]", "Média"));
                    }
                }
                else if (model.ForcaSenha == 2)
                {
                    if (CNPUtils.ForcaDaSenha(model.SenhaNova) < 2)
                    {
                        throw new BeltaroException(string.Format("Nível mínimo de segurança da senha exigido deve ser igual ou superior a [{0}]", "Forte"));
                    }
                }
            }

            // A null UsaControleSenhas becomes 0, which never equals the character code of 'S', so
            // the history check is skipped.
            int flagUsaSenha = model.UsaControleSenhas == null ? 0 : (int)model.UsaControleSenhas;

            if (flagUsaSenha == 'S' && model.NroSenhas > 0)
            {
                GeralUtils geralUtil = new GeralUtils();

                // The encrypted candidate is passed in, so the history lookup compares
                // ciphertexts; a false result means the password was used among the last
                // NroSenhas.
                var retorno = geralUtil.VerificaUltimasSenhas(model.Usuario, model.NroSenhas, BeltaroUtilsComponentes.Cript(model.SenhaNova));

                if (!retorno)
                {
                    throw new BeltaroException(string.Format("A nova senha não pode ser igual a uma das últimas [{0}] senhas já utilizadas.", model.NroSenhas));
                }
            }

            sql = @"UPDATE GER_USUARIO SET SENHA = :SenhaNova WHERE USUARIO = :Usuario ";

            // Replaces the plain value on the model before the update, so the bound :SenhaNova and
            // the history record both receive the encrypted password.
            model.SenhaNova = BeltaroUtilsComponentes.Cript(model.SenhaNova);

            // Exactly one updated row counts as success; zero rows means the user code does not
            // exist and raises an error, so the history is written only after a successful update.
            if (base.DbContext.Execute(sql, model) == 1)
            {
                GerUsuarioHistorico gerUsuarioHistorico = new GerUsuarioHistorico();
                gerUsuarioHistorico.GravaHistoricoSenha(model.Usuario, model.SenhaNova);
            }
            else
            {
                throw new BeltaroException(string.Format("Usuário não encontrado. [{0}].", model.Usuario));
            }

            return true;
        }

        /// <summary>
        /// Single-choice selector of users whose ATIVO is exactly 'S'; unlike other queries here, a
        /// null ATIVO is not treated as active.
        /// </summary>
        public SelRegistro SelRegistroUsuario()
        {
            string sqlRegister =
                   @"   SELECT USUARIO,
                                     NOME
                                FROM GER_USUARIO WHERE ATIVO = 'S'
                            ORDER BY USUARIO ";

            SelRegistro selectRegister = new SelRegistro();
            selectRegister.fChaveTipoString = false;
            selectRegister.fCampoChave = "Código";
            selectRegister.fCaption = "Selecione um Registro";
            selectRegister.fSeparadorCampo = ".";
            selectRegister.fSeparadorRegistro = ",";
            selectRegister.fCommandText = sqlRegister;
            selectRegister.Colunas = new string[] { "Código", "Usuário" };
            selectRegister.fIndice = 0;
            selectRegister.fMultiplaEscolha = false;
            selectRegister.fCampoDescricao = "Usuário";
            selectRegister.execute();

            return selectRegister;
        }

        /// <summary>
        /// Returns true only when the user exists and its STATUS differs from the given one. A
        /// missing user, an equal status or a null STATUS (for which &lt;&gt; is never true in SQL)
        /// all give false.
        /// </summary>
        public bool UsuarioNaoTemStatus(int usuario, char status)
        {
            var sql = $"SELECT COUNT(1) " +
                $"FROM GER_USUARIO " +
                $"WHERE USUARIO = :usuario" +
                $"  AND STATUS <> :status ";

            var qtd = DbContext.ExecuteScalar<int?>(sql, new { usuario, status });
            return qtd.GetValueOrDefault(0) > 0;
        }

        /// <summary>
        /// Lists salesperson users of a branch. Without the permission checked below, the list is
        /// limited to departments with the caller's own department identification; optional flags
        /// restrict it to active users and active salespeople.
        /// </summary>
        public List<GerUsuarioBuscaVendedorModel> ObterListaVendedorDepartamentoIdentificacao(GerUsuarioSelRegistroVendedorDepartamentoIdentificacaoModel parametros)
        {
            var clausulaWherePermissao = string.Empty;
            // With this permission the identification lookup is skipped, leaving
            // identificacaoDepartamentoUsuario empty and the list unrestricted.
            bool permissaoTodosUsuarios = new FuncoesGerais().PermissaoFuncao(parametros.Usuario, 152);
            string identificacaoDepartamentoUsuario = permissaoTodosUsuarios == true ? string.Empty : new FatVendedorModulo().ObterIdentificacaoDepartamentoVendedor(parametros.Empresa, parametros.Revenda, parametros.Usuario);
            // An empty identification adds no filter, so a caller without a salesperson record
            // also sees every department.
            if (!string.IsNullOrEmpty(identificacaoDepartamentoUsuario))
            {
                clausulaWherePermissao = @" AND D.IDENTIFICACAO = :Identificacao";
            }

            // Null and false both mean no filter; only true restricts, and a null ATIVO still
            // counts as active.
            if (parametros.SomenteUsuarioAtivo.HasValue)
            {
                if (parametros.SomenteUsuarioAtivo.Value == true)
                {
                    clausulaWherePermissao += @"   AND (U.ATIVO = 'S' OR U.ATIVO IS NULL)";
                }
            }

            if (parametros.SomenteVendedorAtivo.HasValue)
            {
                if (parametros.SomenteVendedorAtivo.Value == true)
                {
                    clausulaWherePermissao += @"   AND (V.ATIVO = 'S' OR V.ATIVO IS NULL)";
                }
            }

            string query = $@"	SELECT
										U.USUARIO Usuario,
										U.NOME Nome
									FROM
										FAT_VENDEDOR     V,
										GER_USUARIO      U,
										GER_DEPARTAMENTO D
									WHERE
										V.EMPRESA = :Empresa
										AND V.REVENDA = :Revenda
										AND V.USUARIO = U.USUARIO										
										AND U.USUARIO > 0
										AND V.EMPRESA = D.EMPRESA
										AND V.REVENDA = D.REVENDA
										AND V.DEPARTAMENTO = D.DEPARTAMENTO
										{clausulaWherePermissao}
									ORDER BY
										U.NOME";

            // Identificacao is always bound, even when the clause that uses it was not added.
            List<GerUsuarioBuscaVendedorModel> dados = DbContext.ObterLista<GerUsuarioBuscaVendedorModel>(query, new { Empresa = parametros.Empresa, Revenda = parametros.Revenda, Identificacao = identificacaoDepartamentoUsuario });

            if (parametros.IncluirOpcaoTodos)
            {
                dados.Insert(0, new GerUsuarioBuscaVendedorModel { Usuario = -1, Nome = "Todos" });
            }

            return dados;

        }

        public SelRegistroListaFixa<GerUsuarioBuscaVendedorModel> SelRegistroVendedorDepartamentoIdentificacao(GerUsuarioSelRegistroVendedorDepartamentoIdentificacaoModel pFiltro)
        {
            var selecRegistro = new SelRegistroListaFixa<GerUsuarioBuscaVendedorModel>()
            {
                fIndice = 0,
                fChaveTipoString = false,
                fCaption = "Seleção de vendedores",
                fCampoChave = "Usuário",
                fCampoDescricao = "Nome",
                Colunas = new string[] { "Usuário", "Nome" },
                fMultiplaEscolha = pFiltro.MultiplaEscolha,
                fSelecionados = pFiltro.Selecionados
            };

            var listaUsuario = this.ObterListaVendedorDepartamentoIdentificacao(pFiltro);
            // Names the model properties, in the same order as Colunas, whose values fill the
            // "Usuário" and "Nome" columns.
            var colunaDescricao = new List<string>
            {
                "Usuario",
                "Nome"
            };

            return selecRegistro.SelRegistroDadosMocados(listaUsuario, colunaDescricao, selecRegistro);

        }
    }
}
