/*
 * Decides whether a configured project is active for one user, company and dealer, and works out
 * where that dealer sits in an economic group. The constructor picks the SQL dialect, loads the
 * dealer's brand data and keeps the user, company and dealer values. ProjetoAtivoGerProjeto
 * accepts only projects in RetornaProcNames. It reads the matching active GER_PROJETOS row and
 * rejects the project when ExisteRestricoesNoProjeto finds the user, dealer, brand type or brand
 * outside the row's lists. Results go into a static cache keyed by project and procedure name and
 * are refreshed after 10 minutes.
 */
using System;
using System.Text;
using System.Collections.Generic;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Geral;

namespace MelveLin.Geral.Modulos
{
    /// <summary>
    /// Each instance is bound to the user, company and dealer given at construction; these values
    /// drive every restriction check.
    /// </summary>
    public class ProjetoAtivoGerProjetoModulo : BaseModulo
    {
        #region Constructors

        public ProjetoAtivoGerProjetoModulo(int empresa, int revenda, int usuario) : base()
        {
            // The dialect chosen here decides which string-search syntax RetornaSqlGerProjetos
            // uses for the brand filter.
            bancoDados = DbContext.IsOracle() ? "ORACLE" : "SQLSERVER";

            dadosMarca = new GerRevendaModulo().ObterDadosMarca(empresa, revenda);

            this.usuario = usuario;
            this.empresa = empresa;
            this.revenda = revenda;
        }
        #endregion

        #region Constantes e Métodos de acesso
        private const string C_PROJ_GERAL = "PGER";
        private const string C_PROJ_P521 = "P521";
        private const string C_PROJ_P639 = "P639";
        private const string C_PROJ_P649 = "P649";
        private const string C_PROJ_P519 = "P519";
        private const string C_PROJ_P027 = "P027";

        /// <summary>
        /// Labels returned in RevendaAtualGrupoEconomico to say whether the dealer is the group's
        /// head office, a branch, outside any group, or listed inconsistently.
        /// </summary>
        private const string ttrNenhum = "ttrNenhum";
        private const string ttrEmpresaMatriz = "ttrEmpresaMatriz";
        private const string ttrEmpresaFilial = "ttrEmpresaFilial";
        private const string ttrErroConfiguracao = "ttrErroConfiguracao";

        private readonly GerRevendaDadosMarcaModel dadosMarca;

        private readonly int usuario;
        private readonly int empresa;
        private readonly int revenda;
        private readonly string bancoDados;

        /// <summary>
        /// Checks project P649 with every other option left at its default.
        /// </summary>
        public bool UtilizaGrupoEconomico()
        {
            return ProjetoAtivoGerProjeto(C_PROJ_P649);
        }

        #region Store of Method
        /// <summary>
        /// The cache is static and keyed only by project and procedure name. A result computed for
        /// one user and dealer is therefore returned to every other instance until it expires.
        /// </summary>
        protected static readonly Dictionary<string, Dictionary<string, DataStore>> gParamListStore = new Dictionary<string, Dictionary<string, DataStore>>();

        /// <summary>
        /// Unknown projects return false without touching the database. Known ones are queried when
        /// their cache entry is new or older than 10 minutes; otherwise the cached boolean is
        /// returned.
        /// </summary>
        public bool ProjetoAtivoGerProjeto(string projeto, string? procName = null, bool consideraTodasMarcas = false, bool liberado = false, char tipo = 'P', bool forcaValidacao = false)
        {
            Dictionary<string, string> listDictName = RetornaProcNames();

            // RetornaProcNames builds a new dictionary on every call, so this extra entry exists
            // only for this one call.
            if (forcaValidacao && !listDictName.ContainsKey(projeto))
                listDictName[projeto] = "";

            if (!listDictName.ContainsKey(projeto))
                return false;

            // A null procedure name becomes the empty key, so every call made without a name
            // shares one cache entry per project.
            procName = procName ?? "";

            if (!gParamListStore.ContainsKey(projeto))
                gParamListStore[projeto] = new Dictionary<string, DataStore>();

            bool isNew = false;

            if (!gParamListStore[projeto].ContainsKey(procName))
            {
                gParamListStore[projeto].Add(procName, new DataStore());
                isNew = true;
            }

            DataStore store = gParamListStore[projeto][procName];

            int timeLimit = 10;

            // For example, an entry last set 11 minutes ago is queried again, while one set 9
            // minutes ago is answered from the cache.
            if (isNew || DateTime.Now > store.LastChange().AddMinutes(timeLimit))
            {
                SqlGerProjetosResult? dadosGerProjeto = RetornaSqlGerProjetos(projeto, tipo, consideraTodasMarcas, liberado, forcaValidacao);
                // A missing row (null) counts as inactive. Either way the outcome is stored, so a
                // false result is cached too.
                bool result = dadosGerProjeto != null && !ExisteRestricoesNoProjeto(dadosGerProjeto);
                store.SetData(result);

                return result;
            }
            else
                return store.GetDataAsBoolean();
        }

        /// <summary>
        /// Lists the only projects that ProjetoAtivoGerProjeto accepts without forcaValidacao. PGER
        /// and P521 are absent, so they return false unless validation is forced.
        /// </summary>
        public static Dictionary<string, string> RetornaProcNames()
        {
            Dictionary<string, string> listDictName = new Dictionary<string, string>
            {
                { C_PROJ_P639, "ProjetoGarRecallAtivo" },
                { C_PROJ_P519, "" },
                { C_PROJ_P027, "" },
                { C_PROJ_P649, "" }
            };

            listDictName.TrimExcess();

            return listDictName;
        }

        /// <summary>
        /// Always filters by project and ATIVO = 'S'. The type, brand and situation filters are
        /// added only when forcaValidacao is false.
        /// </summary>
        public SqlGerProjetosResult RetornaSqlGerProjetos(string projeto, char tipo, bool consideraTodasMarcas, bool liberado, bool forcaValidacao)
        {
            StringBuilder SQL = new StringBuilder();
            SQL.Append("SELECT USUARIO Usuario, EMPRESA_REVENDA EmpresaRevenda, TIPO_MARCA TipoMarca, MARCA Marca, SITUACAO Situacao, DESCRICAO Descricao FROM GER_PROJETOS WHERE ");
            SQL.Append("PROJETO = :projeto ");
            SQL.Append($" AND ATIVO = 'S' ");

            if (!forcaValidacao)
            {
                SQL.Append($" AND TIPO = :tipo ");

                if (!consideraTodasMarcas)
                {
                    // Brand is matched inside a comma list by wrapping both sides in commas, e.g.
                    // ",VW," found in ",RALRETOR,VW,"; the syntax differs per database.
                    if (bancoDados == "ORACLE")
                        SQL.Append(" AND (INSTR(',' || MARCA || ',', ',' || :marca || ',') > 0) ");
                    else
                        SQL.Append(" AND (CHARINDEX(',' + :marca + ',', ',' + MARCA + ',') > 0) ");
                }

                // With liberado false, situations H and L both qualify; with liberado true, only L
                // qualifies.
                if (!liberado)
                    SQL.Append($" AND SITUACAO IN('H','L') ");
                else
                    SQL.Append($" AND SITUACAO IN('L') ");
            }

            // The brand parameter is the dealer's trimmed brand, or null when the brand data or
            // its brand is missing.
            return DbContext.Obter<SqlGerProjetosResult>(SQL.ToString(),
                                                        new { projeto, tipo, marca = dadosMarca?.Marca?.Trim() },
                                                        null, null, null, false);
        }

        /// <summary>
        /// Returns true when the project does not apply to this user and dealer. A blank list field
        /// places no limit on its dimension. The checks run in order (user, company.dealer, brand
        /// type, brand) and stop applying once one fails. Example: Usuario "12,34" with user 34
        /// gives ",12,34," containing ",34,", which passes.
        /// </summary>
        public bool ExisteRestricoesNoProjeto(SqlGerProjetosResult dadosGerProjeto)
        {
            // Validando Usuários ...
            bool valida = true;
            if (!string.IsNullOrWhiteSpace(dadosGerProjeto.Usuario))
                valida = ("," + dadosGerProjeto.Usuario.Trim() + ",").Contains("," + usuario.ToString() + ",");

            // Validando Lojas / Revendas ...
            if (valida && !string.IsNullOrWhiteSpace(dadosGerProjeto.EmpresaRevenda))
            {
                string empresa_revenda = empresa.ToString() + "." + revenda.ToString();
                // Company 1 and dealer 2 form "1.2". This matches a plain list such as "1.2,3.1"
                // or a quoted entry such as "'1.2'".
                valida = ("," + dadosGerProjeto.EmpresaRevenda.Trim() + ",").Contains("," + empresa_revenda + ",") ||
                            (dadosGerProjeto.EmpresaRevenda.Trim().Contains("'" + empresa_revenda + "'"));
            }

            // Validando Tipo de Marca ...
            if (valida)
            {
                // A brand type of X accepts the dealer whatever its brand type.
                if (!string.IsNullOrWhiteSpace(dadosGerProjeto.TipoMarca.ToString()))
                    valida = ("," + dadosGerProjeto.TipoMarca.ToString().Trim() + ",").Contains("," + dadosMarca.TipoMarca + ",") ||
                             dadosGerProjeto.TipoMarca.ToString().Trim() == "X";// Consideradan todas as marcas ...
            }

            // Validando Marca ...
            if (valida && !string.IsNullOrWhiteSpace(dadosGerProjeto.Marca))
                valida = ("," + dadosGerProjeto.Marca.Trim() + ",").Contains("," + dadosMarca.Marca + ",");

            return !valida; // Nega para retorno ...
        }

        /// <summary>
        /// Returns ttrNenhum when no group row exists. Once any row is seen, the result becomes
        /// ttrErroConfiguracao unless some row names this company.dealer as head office or branch.
        /// The loop stops at the first match, and the head-office and branch fields hold the last
        /// row examined.
        /// </summary>
        public GrupoEconomicoRevendaModel RevendaPertenceGrupoEconomico(int empresa)
        {
            GrupoEconomicoRevendaModel dados = new GrupoEconomicoRevendaModel { RevendaAtualGrupoEconomico = ttrNenhum };

            foreach (GrupoEconomicoModel model in RetornaInfoMatrizVw(empresa))
            {
                dados.RevendaAtualGrupoEconomico = ttrErroConfiguracao;

                // Built from the empresa argument together with the dealer given at construction.
                string empresaRevenda = $"{empresa}.{revenda}";

                dados.MatrizGrupoEconomico = model.GrpEcoMatriz;
                dados.FiliaisGrupoEconomico = model.GrpEcoFiliais;

                if (model.GrpEcoMatriz == empresaRevenda)
                {
                    dados.RevendaAtualGrupoEconomico = ttrEmpresaMatriz;
                    break;
                }
                else if (ContemCodigo(model.GrpEcoFiliais, empresaRevenda))
                {
                    dados.RevendaAtualGrupoEconomico = ttrEmpresaFilial;
                    break;
                }
            }

            return dados;
        }

        /// <summary>
        /// Splits on commas, semicolons, spaces and single quotes, then compares whole items. For
        /// example, "'1.2';'1.3'" yields 1.2 and 1.3, so "1.2" matches but "1.25" would not.
        /// </summary>
        private static bool ContemCodigo(string? lista, string codigo)
        {
            if (string.IsNullOrWhiteSpace(lista))
                return false;

            foreach (string item in lista.Split(new[] { ',', ';', ' ', '\'' }, StringSplitOptions.RemoveEmptyEntries))
                if (item == codigo)
                    return true;

            return false;
        }

        /// Retorna os dados de Matriz e Filiais.
        public List<GrupoEconomicoModel> RetornaInfoMatrizVw(int empresa)
        {
            // The coalesce condition drops rows whose head-office value is null or blank.
            string sql = @"select 
                        vp.GRP_ECO_MATRIZ GrpEcoMatriz, 
                        vp.GRP_ECO_FILIAIS GrpEcoFiliais
                    from 
                        VWB_PARAMETRO vp
                    where 
                        vp.EMPRESA = :empresa
                        and coalesce(vp.GRP_ECO_MATRIZ, ' ') <> ' '";

            var param = new { empresa };

            return DbContext.ObterLista<GrupoEconomicoModel>(sql, param);
        }

        #endregion
        #endregion
    }
}
