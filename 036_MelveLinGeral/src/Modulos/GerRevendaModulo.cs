/*
 * Reads the branch table GER_REVENDA, where a row is keyed by a company (EMPRESA) and branch
 * (REVENDA) pair. It serves that data in three ways: SelRegistro pickers whose query and columns
 * depend on an index or on the user's group, paginated branch listings handed to SQLPaginacao, and
 * single-column or full-record reads of one branch. Constructors either take a database context or
 * preset Empresa and Revenda. The CNPJ constructor resolves a CNPJ, or its root, to one branch and
 * fills the instance fields. Instance members such as Marca and CNPJ query the database on every
 * access with the current Empresa and Revenda, so that pair must be set before reading them.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Linq.Expressions;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Requests.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Infra;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Model;

namespace MelveLin.Geral.Modulos
{
    public partial class GerRevendaModulo : BaseModulo
    {

        #region Propriedades
        /// <summary>
        /// With Revenda, identifies the GER_REVENDA row that the instance members Marca, CNPJ,
        /// TipoMarca, RevendaMontadora and the two blocking flags read on each access.
        /// </summary>
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
        /// <summary>
        /// Set only by the CNPJ constructor, to the CNPJ stored on the row it resolved. With the
        /// root lookup this can be another branch's CNPJ than the one passed in.
        /// </summary>
        public string CnpjMatriz { get; set; }
        public string RazaoSocial { get; set; }
        /// <summary>
        /// Set by the three-argument constructor; the picker methods here take multiple choice as a
        /// parameter instead of reading this property.
        /// </summary>
        public bool MultiplaEscolha { get; set; }

        private FuncoesGerais funcoes = new FuncoesGerais();
        private DataSet dataSet = new DataSet();
        /// <summary>
        /// Preselected keys copied into a picker's fSelecionados when this module is passed as the
        /// filter; their format follows that picker's field and record separators.
        /// </summary>
        public string Selecionados = "";
        /// <summary>
        /// Lists company and branch pairs, leaving out rows that match the CNPJ prefix and the
        /// RAZAO_SOCIAL patterns in the WHERE clause.
        /// </summary>
        private const string SQL_REVENDAS_PRODUCAO =
            @"SELECT EMPRESA Empresa,
                                                              REVENDA Revenda
                                                         from GER_REVENDA
                                                        where CNPJ not like '54517628%'
                                                          and RAZAO_SOCIAL not like 'BELTARO%'
                                                          and RAZAO_SOCIAL not like '%TESTE%'";
        /// <summary>
        /// Fragment that starts with " and", so it can only be appended after a query that already
        /// has a WHERE, such as SQL_REVENDAS_PRODUCAO; it keeps branches with USA_NFE = 'S' and
        /// NFE_AMBIENTE = 1.
        /// </summary>
        private const string SQL_REVENDAS_PRODUCAO_NFE =
            @" and USA_NFE = 'S'
                                                            and NFE_AMBIENTE = 1";
        #endregion

        #region Construtores

        /// <summary>
        /// Used by the static helpers below, which build a module this way and then read through
        /// its DbContext.
        /// </summary>
        public GerRevendaModulo()
        {
        }

        /// <summary>
        /// Uses the supplied context for every DbContext query made by this instance.
        /// </summary>
        public GerRevendaModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }
        /// <summary>
        /// Presets the branch pair without a context, for callers that only need the instance
        /// members that read by Empresa and Revenda.
        /// </summary>
        public GerRevendaModulo(int Empresa, int Revenda)
        {
            this.Empresa = Empresa;
            this.Revenda = Revenda;
        }

        public GerRevendaModulo(int Empresa, int Revenda, bool MultiplaEscolha)
        {
            this.Empresa = Empresa;
            this.Revenda = Revenda;
            this.MultiplaEscolha = MultiplaEscolha;
        }

        /// <summary>
        /// Same as the two-argument constructor, but queries go through the supplied context.
        /// </summary>
        public GerRevendaModulo(int Empresa, int Revenda, IMelveLinDbContext dbContext) : base(dbContext)
        {
            this.Empresa = Empresa;
            this.Revenda = Revenda;
        }

        /// <summary>
        /// Builds a single-key picker of branches of pFiltro.Empresa keyed by REVENDA. Selected
        /// values use ";" between fields and "," between records, and preselection comes from
        /// pFiltro.Selecionados.
        /// </summary>
        public SelRegistro SelRegistroGetRevenda(GerRevendaModulo pFiltro, int Usuario, bool MultiplaEscolha = true)
        {
            string query;

            // Group 0 lists every branch of the company. Any other group lists only branches that
            // have a GER_USUARIO_MENU row for this user.
            if (new FuncoesGerais().BuscaGrupo(Usuario) == 0)
            {
                query = $@"SELECT REVENDA, NOME_FANTASIA
                                from GER_REVENDA
                                 where EMPRESA = {pFiltro.Empresa}
                                   order by Revenda";
            }
            else
            {
                // The correlated subquery ties each menu row to the outer branch, so a branch with
                // several menu rows for the user is still listed once.
                query = $@"SELECT GR.REVENDA, GR.NOME_FANTASIA
                        from GER_REVENDA GR
                        where GR.REVENDA in (SELECT distinct GUM.REVENDA
                                                from GER_USUARIO_MENU GUM
                                                where GUM.EMPRESA = {pFiltro.Empresa}
                                                and GUM.USUARIO = {Usuario}
                                                and GUM.EMPRESA = GR.EMPRESA
                                                and GUM.REVENDA = GR.REVENDA)
                                                order by GR.REVENDA";
            }

            var selRegistro = new SelRegistro()
            {
                fChaveTipoString = false,
                fCampoChave = "Revenda",
                fCampoDescricao = "Razão Social",
                fSeparadorCampo = ";",
                fSeparadorRegistro = ",",
                fCommandText = query,
                Colunas = new string[] { "Revenda", "Razão Social" },
                fIndice = 0,
                fMultiplaEscolha = MultiplaEscolha,
                fSelecionados = pFiltro.Selecionados
            };
            // Runs the query and fills the picker before it is returned.
            selRegistro.execute();

            return selRegistro;
        }

        /// <summary>
        /// Pages branches with the same group rule as SelRegistroGetRevenda, returning Empresa,
        /// Revenda and NomeFantasia. The query has no ORDER BY because ordering is passed to
        /// SQLPaginationExecute as GR.REVENDA.
        /// </summary>
        public SQLPaginacaoResultado<FiliaisPaginadoResultado> ObterFiliaisPaginado(SQLPaginacaoRequest<FiliaisPaginadoFiltro, FiliaisPaginadoDadosAdicionais> request)
        {
            string query;

            // Group and company come from request.DadosAdicionais, not from this instance's
            // properties.
            if (new FuncoesGerais().BuscaGrupo(request.DadosAdicionais.Usuario) == 0)
            {
                query = $@"SELECT GR.EMPRESA as Empresa, GR.REVENDA as Revenda, GR.NOME_FANTASIA as NomeFantasia
                                from GER_REVENDA GR
                                 where GR.EMPRESA = {request.DadosAdicionais.Empresa} ";
            }
            else
            {
                query = $@"SELECT GR.EMPRESA as Empresa, GR.REVENDA as Revenda, GR.NOME_FANTASIA as NomeFantasia 
                        from GER_REVENDA GR 
                        where GR.REVENDA in (SELECT distinct GUM.REVENDA 
                                                from GER_USUARIO_MENU GUM 
                                                where GUM.EMPRESA = {request.DadosAdicionais.Empresa} 
                                                and GUM.USUARIO = {request.DadosAdicionais.Usuario} 
                                                and GUM.EMPRESA = GR.EMPRESA 
                                                and GUM.REVENDA = GR.REVENDA) ";
            }

            return new SQLPaginacao().SQLPaginationExecute<FiliaisPaginadoFiltro, FiliaisPaginadoDadosAdicionais, FiliaisPaginadoResultado>(request, query.ToString(), campoOrdenacao: "GR.REVENDA");
        }
        /// <summary>
        /// Pages every branch of every company with no user or group filter, ordered by GR.EMPRESA
        /// through the paginator.
        /// </summary>
        public SQLPaginacaoResultado<FiliaisPaginadoResultado> ObterFiliaisAllPaginado(SQLPaginacaoRequest<FiliaisPaginadoFiltro, FiliaisPaginadoDadosAdicionais> request)
        {
            var query = @"SELECT GR.EMPRESA as Empresa, 
                                   GR.REVENDA as Revenda, 
                                   GR.NOME_FANTASIA as NomeFantasia
                            FROM GER_REVENDA GR ";

            return new SQLPaginacao().SQLPaginationExecute<FiliaisPaginadoFiltro, FiliaisPaginadoDadosAdicionais, FiliaisPaginadoResultado>(request, query.ToString(), campoOrdenacao: "GR.EMPRESA");
        }
        /// <summary>
        /// Resolves a CNPJ to one branch and copies its company, branch, CNPJ and RAZAO_SOCIAL into
        /// this instance. If nothing matches, construction throws. Without usaCnpjRaiz, the CNPJ
        /// must match GER_REVENDA.CNPJ exactly.
        /// </summary>
        public GerRevendaModulo(string cnpj, bool usaCnpjRaiz = false)
        {
            if (usaCnpjRaiz)
            {
                // Reduces the value to its first 8 characters. For example, "12345678000190"
                // becomes "12345678", and the pattern below becomes "12345678%". Shorter input is
                // used whole.
                cnpj = cnpj.Length > 8
                    ? cnpj.Substring(0, 8)
                    : cnpj;
                // The same condition text goes into both the subquery and the outer filter, and
                // both bind the single :cnpjCondicao parameter.
                var condicao = "LIKE :cnpjCondicao";
                var cnpjCondicao = $"{cnpj}%";
                string sql = @"SELECT gr.CNPJ
                               FROM GER_REVENDA gr 
                               WHERE gr.REVENDA = (
		                               SELECT MIN(gr2.REVENDA_INTEGRACAO_CONTABIL)
		                               FROM GER_REVENDA gr2
		                               WHERE gr2.CNPJ " + condicao + @"
		                               AND gr2.REVENDA_INTEGRACAO_CONTABIL IS NOT NULL)
                               AND gr.CNPJ " + condicao;
                // Takes the lowest REVENDA_INTEGRACAO_CONTABIL among branches of the root, then
                // returns the CNPJ of a root branch whose REVENDA equals that number. The match is
                // on REVENDA alone, across companies.
                cnpj = DbContext.ObterScalar<string>(sql, new { cnpjCondicao });
                //Se não achou nada, pega o CNPJ da menor empresa/revenda com a mesma raiz como default
                if (string.IsNullOrWhiteSpace(cnpj))
                {
                    // The fallback takes the lowest EMPRESA over the root and, within that
                    // company, the lowest REVENDA of the root. If no branch of the root exists,
                    // cnpj stays empty and the exact lookup below throws.
                    sql = $@"SELECT gr.CNPJ
                               FROM GER_REVENDA gr 
                               WHERE gr.CNPJ {condicao}
                               AND gr.EMPRESA = (
		                               SELECT MIN(gr2.EMPRESA)
		                               FROM GER_REVENDA gr2
		                               WHERE gr2.CNPJ {condicao})
                               AND gr.REVENDA = (
		                               SELECT MIN(gr2.REVENDA)
		                               FROM GER_REVENDA gr2
		                               WHERE gr2.CNPJ {condicao}
		                               AND gr2.EMPRESA = gr.EMPRESA)";
                    cnpj = DbContext.ObterScalar<string>(sql, new { cnpjCondicao });
                }
            }

            // Exact lookup on the CNPJ that is now resolved. The ORDER BY puts the lowest company
            // and branch first when several rows share it.
            var query = @"SELECT
                            EMPRESA Empresa,
                            REVENDA Revenda,
                            CNPJ Cnpj,
                            RAZAO_SOCIAL RazaoSocial
                        FROM GER_REVENDA
                            where CNPJ = :cnpj
                        ORDER BY Empresa, Revenda ASC";

            // The message shows the resolved value, which with usaCnpjRaiz can differ from the
            // argument and can be empty.
            var item = DbContext.Obter<CodEmpresaRevendaCnpjModel>(query, new { cnpj }) ?? throw new Exception("CNPJ da revenda [" + cnpj + "] não encontrado ou inválido.");

            Empresa = item.Empresa;
            Revenda = item.Revenda;
            CnpjMatriz = item.Cnpj;
            RazaoSocial = item.RazaoSocial;
        }

        /// <summary>
        /// Single-key picker of branches of pFiltro.Empresa with "." between fields. The indice
        /// argument only changes preselection; fIndice stays 0.
        /// </summary>
        public SelRegistro SelRegistroRevenda(SelRegistroGerRevendaModel pFiltro, int indice = 0, bool multiplaEscolha = false)
        {
            string query =
                $@"SELECT REVENDA, NOME_FANTASIA
                                          FROM GER_REVENDA where EMPRESA = {pFiltro.Empresa}
                                          ORDER BY REVENDA";

            SelRegistro selRegistro = new SelRegistro()
            {
                fChaveTipoString = false,
                fCampoChave = "Revenda",
                fCampoDescricao = "Nome Fantasia",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCommandText = query,
                Colunas = new string[] { "Revenda", "Nome Fantasia" },
                fIndice = 0,
                fMultiplaEscolha = multiplaEscolha,
                fSelecionados = pFiltro.Selecionados,
            };

            // With indice 1, the preselection becomes just pFiltro.Revenda. For example, Revenda 3
            // gives "3", replacing whatever pFiltro.Selecionados held.
            if (indice == 1)
            {
                selRegistro.fSelecionados = pFiltro.Revenda.ToString();
            }

            selRegistro.execute();

            return selRegistro;
        }
        /// <summary>
        /// Returns the Indice to pass to SelRegistroGerRevenda. It returns 9, all branches of
        /// companies above 0, when the user has permission function 887. Otherwise it returns 15,
        /// single-choice branches of pFiltro.Empresa.
        /// </summary>
        public int RetornaIndice(int Usuario)
        {
            if (!new FuncoesGerais().PermissaoFuncao(Usuario, 887))
            {
                return 15;
            }

            return 9;
        }

        /// <summary>
        /// Starts from a default picker of branches of pFiltro.Empresa keyed by REVENDA, then lets
        /// Indice override the query, key and columns. Indice 0, or any value not listed, keeps the
        /// default. Multiple choice follows the parameter except where a case forces it.
        /// </summary>
        public SelRegistro SelRegistroGerRevenda(GerRevendaModulo pFiltro, int Indice = 0, bool fMultiplaEscolha = false)
        {
            var queryPadrao = " select REVENDA, NOME_FANTASIA" +
                              " from GER_REVENDA" +
                              " where EMPRESA = " + pFiltro.Empresa;

            SelRegistro selRegistro = new SelRegistro()
            {
                fChaveTipoString = false,
                fCampoChave = "Revenda",
                fCampoDescricao = "Nome da Revenda",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCommandText = queryPadrao,
                Colunas = new string[] { "Revenda", "Nome da Revenda" },
                fIndice = 0,
                fMultiplaEscolha = fMultiplaEscolha,
                fSelecionados = pFiltro.Selecionados,
            };

            // Cases only change properties of selRegistro, so the single execute after the switch
            // applies whichever settings the case left.
            switch (Indice)
            {
                // Other branches of the same company: pFiltro.Revenda itself is excluded.
                case 1:
                    selRegistro.fCommandText = $@" select REVENDA, RAZAO_SOCIAL from GER_REVENDA 
                                             where EMPRESA = {pFiltro.Empresa}
                                                and REVENDA <> {pFiltro.Revenda}";
                    break;

                // Same branch set as the default, but described by RAZAO_SOCIAL instead of
                // NOME_FANTASIA.
                case 2:
                    selRegistro.fCommandText =
                        $@"select REVENDA, RAZAO_SOCIAL from GER_REVENDA
                             where EMPRESA = {pFiltro.Empresa}";

                    break;

                // One row per company, keyed by EMPRESA and described by the RAZAO_SOCIAL of its
                // branch 1; a company without a branch 1 does not appear.
                case 3:
                    selRegistro.fCampoChave = "Cód.";
                    selRegistro.fCampoDescricao = "Descrição";
                    selRegistro.Colunas = new string[] { "Cód.", "Descrição" };
                    selRegistro.fCommandText = "SELECT EMPRESA, RAZAO_SOCIAL FROM GER_REVENDA \r\n                                                 where REVENDA = 1";
                    break;

                // Empresa 0 in the filter means no company restriction, so branches of every
                // company are listed.
                case 4:
                    selRegistro.fCampoChave = "Cód.";
                    selRegistro.fCampoDescricao = "Descrição";
                    selRegistro.Colunas = new string[] { "Cód.", "Descrição" };
                    selRegistro.fCommandText = "SELECT REVENDA, RAZAO_SOCIAL FROM GER_REVENDA ";
                    if (pFiltro.Empresa != 0)
                        selRegistro.fCommandText = $"SELECT REVENDA, RAZAO_SOCIAL FROM GER_REVENDA where EMPRESA = {pFiltro.Empresa}";

                    break;

                // Composite key of company and branch with no description field; multiple choice
                // is forced on.
                case 5:
                    selRegistro.fCampoChave = "Emp.;Rev.";
                    selRegistro.fCampoDescricao = "";
                    selRegistro.Colunas = new string[] { "Emp.", "Rev.", "Descrição" };
                    selRegistro.fCommandText = "SELECT EMPRESA, REVENDA, RAZAO_SOCIAL FROM GER_REVENDA \r\n                                                 ORDER by EMPRESA, REVENDA";
                    selRegistro.fMultiplaEscolha = true;
                    break;

                // Key spans three fields, including Nome Fantasia, ordered by RAZAO_SOCIAL. The
                // preselection is built from the filter. For example, Empresa 1, Revenda 2 and
                // nome fantasia "X" give "1;2;X", which needs one extra query on this module's
                // DbContext.
                case 6:
                    selRegistro.fCampoChave = "Empresa;Revenda;Nome Fantasia";
                    selRegistro.fCampoDescricao = "";
                    selRegistro.Colunas = new string[] { "Empresa", "Revenda", "Razão Social", "Nome Fantasia" };
                    selRegistro.fCommandText = "SELECT EMPRESA, REVENDA, RAZAO_SOCIAL, NOME_FANTASIA\r\n                                          FROM GER_REVENDA\r\n                                          ORDER BY RAZAO_SOCIAL";
                    selRegistro.fSeparadorCampo = ";";
                    selRegistro.fSelecionados = pFiltro.Empresa + ";" + pFiltro.Revenda + ";" + this.ObterNomeFantasia(pFiltro.Empresa, pFiltro.Revenda);
                    break;

                // Same rows as case 3 but with an empty description field.
                case 7:
                    selRegistro.fCampoChave = "Cód.";
                    selRegistro.fCampoDescricao = "";
                    selRegistro.Colunas = new string[] { "Cód.", "Descrição" };
                    selRegistro.fCommandText = "SELECT EMPRESA, RAZAO_SOCIAL FROM GER_REVENDA \r\n                                                 where REVENDA = 1";
                    break;

                // Only relabels the key and description; the default query of pFiltro.Empresa's
                // branches stays.
                case 8:
                    selRegistro.fCampoChave = "Revenda";
                    selRegistro.fCampoDescricao = "Nome Fantasia";
                    selRegistro.Colunas = new string[] { "Revenda", "Nome Fantasia" };
                    break;

                // EMPRESA > 0 leaves out company 0 rows. This is the index RetornaIndice gives to
                // users with function 887.
                case 9:
                    selRegistro.fMultiplaEscolha = fMultiplaEscolha;
                    selRegistro.fCampoChave = "Empresa;Revenda";
                    selRegistro.fCampoDescricao = "Nome";
                    selRegistro.Colunas = new string[] { "Empresa", "Revenda", "Nome" };
                    selRegistro.fCommandText = @"SELECT EMPRESA,
                                                        REVENDA,
                                                        NOME_FANTASIA
                                                   FROM GER_REVENDA WHERE EMPRESA > 0
                                                   ORDER BY EMPRESA, REVENDA";
                    break;

                // Same rows as case 9 without ORDER BY, with a caption and multiple choice forced
                // on.
                case 10:
                    selRegistro.fMultiplaEscolha = true;
                    selRegistro.fCampoChave = "Empresa;Revenda";
                    selRegistro.fCampoDescricao = "Nome";
                    selRegistro.Colunas = new string[] { "Empresa", "Revenda", "Nome" };
                    selRegistro.fCaption = "Selecione a(s) Empresa(s)/Revenda(s)";
                    selRegistro.fCommandText = @"SELECT EMPRESA,
                                                        REVENDA,
                                                        NOME_FANTASIA
                                                   FROM GER_REVENDA WHERE EMPRESA > 0";
                    break;

                // Besides preselecting pFiltro.Revenda, this copies the filter's pair onto this
                // instance, so later reads of Marca, CNPJ and similar members use that branch.
                case 11:
                    selRegistro.fCampoChave = "Revenda";
                    selRegistro.fCampoDescricao = "Nome Fantasia";
                    selRegistro.Colunas = new string[] { "Revenda", "Nome Fantasia" };
                    selRegistro.fCommandText = $@"SELECT REVENDA, NOME_FANTASIA
                                          FROM GER_REVENDA where EMPRESA = {pFiltro.Empresa}
                                          ORDER BY REVENDA";

                    this.Empresa = pFiltro.Empresa;
                    this.Revenda = pFiltro.Revenda;
                    selRegistro.fSelecionados = pFiltro.Revenda.ToString();
                    break;

                // Passes permission function 284 to the picker along with the caller's
                // multiple-choice setting.
                case 12:
                    selRegistro.fCampoChave = "Cód.";
                    selRegistro.fCampoDescricao = "Razão";
                    selRegistro.Colunas = new string[] { "Cód.", "Razão" };
                    selRegistro.fCommandText = $@"SELECT REVENDA, RAZAO_SOCIAL
                                                             FROM GER_REVENDA 
                                                            WHERE EMPRESA =  {pFiltro.Empresa}";
                    selRegistro.fFuncaoPermissao = 284;
                    selRegistro.fMultiplaEscolha = fMultiplaEscolha;
                    break;

                // The join to GER_EMPRESA keeps only companies present there, each described by
                // its branch 1 RAZAO_SOCIAL; single choice is forced.
                case 13:
                    selRegistro.fCampoChave = "Cód.";
                    selRegistro.fCampoDescricao = "Descrição";
                    selRegistro.Colunas = new string[] { "Cód.", "Descrição" };
                    selRegistro.fCommandText = " select GE.EMPRESA, GR.RAZAO_SOCIAL\r\n                                                     from GER_EMPRESA GE, GER_REVENDA GR\r\n                                                    where GE.EMPRESA = GR.EMPRESA\r\n                                                      and GR.REVENDA = 1\r\n                                                 order by GE.EMPRESA ";
                    selRegistro.fMultiplaEscolha = false;
                    break;

                // Adds MARCA as a display column between branch and description; multiple choice
                // is forced on.
                case 14:
                    selRegistro.fCampoChave = "Emp.;Rev.";
                    selRegistro.fCampoDescricao = "Descrição";
                    selRegistro.Colunas = new string[] { "Emp.", "Rev.", "Marca", "Descrição" };
                    selRegistro.fCommandText = "SELECT EMPRESA, REVENDA, MARCA, RAZAO_SOCIAL FROM GER_REVENDA \r\n                                                 ORDER by EMPRESA, REVENDA, MARCA, RAZAO_SOCIAL";
                    selRegistro.fMultiplaEscolha = true;
                    break;

                // Single choice over branches of pFiltro.Empresa with a company and branch key.
                // This is the index RetornaIndice gives to users without function 887.
                case 15:
                    selRegistro.fMultiplaEscolha = false;
                    selRegistro.fCampoChave = "Empresa;Revenda";
                    selRegistro.fCampoDescricao = "Nome";
                    selRegistro.Colunas = new string[] { "Empresa", "Revenda", "Nome" };
                    selRegistro.fCommandText = $@"SELECT EMPRESA, REVENDA, NOME_FANTASIA FROM
                    GER_REVENDA WHERE EMPRESA = {pFiltro.Empresa} ORDER BY EMPRESA, REVENDA";
                    break;

            }

            selRegistro.execute();

            return selRegistro;
        }

        /// <summary>
        /// With permission function 284, the picker query is the one
        /// UsuariosModulo.BuscaEmpresaRevendaUsuario builds for menu type 93450 and this user.
        /// Otherwise the picker shows only the pair given in pFiltro. Both paths are multiple
        /// choice with a company and branch key.
        /// </summary>
        public SelRegistro SelRegistroEmpresaRevenda(SelRegistroEmpresaRevendaModel pFiltro)
        {
            // Replaced in both branches below; only the instance built there is executed.
            var selRegistro = new SelRegistro();

            if (new FuncoesGerais().PermissaoFuncao(pFiltro.Usuario, 284))
            {
                selRegistro = new SelRegistro()
                {
                    fChaveTipoString = false,
                    fCampoChave = "Emp.;Rev.",
                    fSeparadorCampo = ".",
                    fSeparadorRegistro = ",",
                    fCommandText = new Modulos.Cadastro.Usuarios.UsuariosModulo()
                        .BuscaEmpresaRevendaUsuario(93450, pFiltro.Usuario, indice: 1),
                    Colunas = new string[] { "Emp.", "Rev.", "Razão Social" },
                    fIndice = 0,
                    fMultiplaEscolha = true,
                    fSelecionados = pFiltro.Selecionados
                };
            }
            else
            {
                selRegistro = new SelRegistro()
                {
                    fChaveTipoString = false,
                    fCampoChave = "Emp.;Rev.",
                    fSeparadorCampo = ".",
                    fSeparadorRegistro = ",",
                    fCommandText = $@"select EMPRESA as Empresa, REVENDA as Revenda, NOME_FANTASIA as NomeFantasia
                                        from GER_REVENDA where EMPRESA = {pFiltro.Empresa} and REVENDA = {pFiltro.Revenda}",
                    Colunas = new string[] { "Emp.", "Rev.", "Razão Social" },
                    fIndice = 0,
                    fMultiplaEscolha = true,
                    fSelecionados = pFiltro.Selecionados
                };
            }

            selRegistro.execute();

            return selRegistro;
        }

        /// <summary>
        /// Picker chosen by index from 0 to 3, with "." between fields and "," between records. An
        /// index outside that range sets no query, key or columns before execute.
        /// </summary>
        public SelRegistro SelRegistroRevendaSimplificado(SelRegistroRevendaSimplificadoModel model, bool fMultiplaEscolha = true, int index = 0)
        {
            SelRegistro selRegistro = new SelRegistro()
            {
                fIndice = 0,
                fMultiplaEscolha = fMultiplaEscolha,
                fSelecionados = model.Selecionados,
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fChaveTipoString = false
            };

            switch (index)
            {
                // Every branch of companies above 0, with a company and branch key.
                case 0:
                    selRegistro.fCampoChave = "Empresa;Revenda";
                    selRegistro.fCampoDescricao = "Nome";
                    selRegistro.fCommandText = @"SELECT EMPRESA,
                                                           REVENDA,
                                                           NOME_FANTASIA
                                                      FROM GER_REVENDA WHERE EMPRESA > 0";
                    selRegistro.Colunas = new string[] { "Empresa", "Revenda", "Nome" };
                    break;

                // Other branches of model.Empresa, with model.Revenda excluded.
                case 1:
                    selRegistro.fCampoChave = "Revenda";
                    selRegistro.fCampoDescricao = "Nome";
                    selRegistro.fCommandText = $@"SELECT REVENDA,
                                                            NOME_FANTASIA
                                                       FROM GER_REVENDA 
                                                      WHERE EMPRESA = {model.Empresa}
                                                        AND REVENDA <> {model.Revenda}";
                    selRegistro.Colunas = new string[] { "Revenda", "Nome" };
                    break;

                // One row per company, keyed by EMPRESA and described by its branch 1
                // RAZAO_SOCIAL.
                case 2:
                    selRegistro.fCampoChave = "Cód.";
                    selRegistro.fCampoDescricao = "Descrição";
                    selRegistro.fCommandText = "select EMPRESA, RAZAO_SOCIAL from GER_REVENDA where REVENDA = 1";
                    selRegistro.Colunas = new string[] { "Cód.", "Descrição" };
                    break;

                // All branches of model.Empresa, with the REVENDA key shown under the "Cód."
                // heading.
                case 3:
                    selRegistro.fCampoChave = "Cód.";
                    selRegistro.fCampoDescricao = "Descrição";
                    selRegistro.fCommandText = $"SELECT REVENDA, NOME_FANTASIA FROM GER_REVENDA WHERE EMPRESA = {model.Empresa} ";
                    selRegistro.Colunas = new string[] { "Cód.", "Descrição" };
                    break;

            }


            selRegistro.execute();

            return selRegistro;
        }

        /// <summary>
        /// Builds the key "EMPRESA.REVENDA" inside the SQL in the syntax of the configured
        /// database. For example, company 1 and branch 12 give "1.12", so a selection reads
        /// "1.12;2.3". For any other BancoDados value the expression stays empty.
        /// </summary>
        public SelRegistro SelRegistroGerRevenda(string filialSelecionada = null, bool multiplaEscolha = false)
        {
            var nomeCampoUnidadeNegocio = "";
            var banco = Conexao.BancoDados();
            switch (banco)
            {
                case "DB2":
                    // RTRIM strips the padding that DB2 leaves when numbers are concatenated as
                    // text.
                    nomeCampoUnidadeNegocio = @"RTRIM(EMPRESA)||'.'||RTRIM(REVENDA)";
                    break;
                case "ORACLE":
                    nomeCampoUnidadeNegocio = @"EMPRESA||'.'||REVENDA";
                    break;
                case "SQLSERVER":
                    nomeCampoUnidadeNegocio = @"concat(EMPRESA,'.',REVENDA)";
                    break;
            }

            var selRegistro = new SelRegistro()
            {
                fMultiplaEscolha = multiplaEscolha,
                fCommandText = "SELECT (" + nomeCampoUnidadeNegocio + ") AS Revenda, GR.RAZAO_SOCIAL as \"Razão Social\" FROM GER_REVENDA GR ORDER BY REVENDA ",
                fCampoChave = "Revenda;Razão Social",
                Colunas = new string[] { "Revenda", "Razão Social" },
                fSeparadorCampo = ".",
                fSeparadorRegistro = ";",
                fSelecionados = filialSelecionada
            };

            selRegistro.execute();

            return selRegistro;
        }

        /// <summary>
        /// Método utilizado para retornar a SelRegistro de filiais para seleção de bônus
        /// </summary>
        /// <param name="pFiltro"></param>
        /// <param name="selecionada">Deve estar no formato "EMPRESA.REVENDA; EMPRESA.REVENDA..."</param>
        /// <returns></returns>
        public SelRegistro SelecionarBonusRevenda(VeiRequestRevenda pFiltro, string selecionada)
        {
            // Every branch of pFiltro.Empresa. The key is REVENDA alone, with ";" between fields
            // and "," between records.
            string query =
                $@"select gr.REVENDA,
                                        gr.RAZAO_SOCIAL
                             from GER_REVENDA gr
                            where gr.EMPRESA  = {pFiltro.Empresa}";
            var selRegistro = new SelRegistro()
            {
                fMultiplaEscolha = true,
                fCommandText = query,
                fCampoChave = "Revenda",
                Colunas = new string[] { "Revenda", "Razão Social" },
                fSeparadorCampo = ";",
                fSeparadorRegistro = ",",
                fCampoDescricao = "Razão Social",
                fSelecionados = selecionada
            };

            selRegistro.execute();

            return selRegistro;
        }

        /// <summary>
        /// Multiple-choice company and branch picker, with "." between fields and "," between
        /// records. Group 0 sees every branch of every company, and any other group sees only
        /// branches it has menu rows for. Any failure, including one raised by execute, is rethrown
        /// with a fixed prefix in front of the original message.
        /// </summary>
        public SelRegistro SelRegistroGerRevenda(MelveLin.DTO.Requests.Geral.SelRegistroSelecionaRevenda pFiltro)
        {
            string query;
            try
            {
                if (new FuncoesGerais().BuscaGrupo(pFiltro.Usuario) == 0)
                {
                    query = @"select EMPRESA,
                                    REVENDA,
                                    NOME_FANTASIA as ""Razão Social"" 
                               from GER_REVENDA
                              order by EMPRESA, REVENDA";
                }
                else
                {
                    // The WHERE compares GMU.MENU, which is null for branches with no menu row for
                    // the user, so those branches drop out. Branches that remain are reduced to
                    // their rows holding the highest MENU.
                    query = $@"select GR.EMPRESA,
                                    GR.REVENDA,
                                    GR.NOME_FANTASIA as {@"""Razão Social"" "}
                               from GER_REVENDA GR
                               left join GER_USUARIO_MENU GMU on (GR.EMPRESA = GMU.EMPRESA and GR.REVENDA = GMU.REVENDA and GMU.USUARIO = {pFiltro.Usuario})
                              where GMU.MENU = (select max(GMU2.MENU)
                                                  from GER_USUARIO_MENU GMU2
                                                 where GMU2.EMPRESA = GMU.EMPRESA
                                                   and GMU2.REVENDA = GMU.REVENDA
                                                   and GMU2.USUARIO = GMU.USUARIO)
                              order by GR.EMPRESA, GR.REVENDA";
                }

                var selRegistro = new SelRegistro()
                {
                    fMultiplaEscolha = true,
                    fCommandText = query,
                    fCampoChave = "Emp.;Rev.",
                    Colunas = new string[] { "Emp.", "Rev.", "Razão Social" },
                    fSeparadorCampo = ".",
                    fSeparadorRegistro = ",",
                    fSelecionados = pFiltro.FilialSelecionada,
                    fFuncaoPermissao = 284,
                    fUsuario = pFiltro.Usuario,
                    fCaption = "Seleção de Empresa/Revenda"
                };

                // When no preselection was given, defaults to the user's own pair. For example,
                // Empresa 1 and Revenda 2 give "1.2", which matches the "." field separator.
                if (pFiltro.RetornaEmpresaRevendaUsuario && string.IsNullOrEmpty(selRegistro.fSelecionados))
                    selRegistro.fSelecionados = $"{pFiltro.Empresa}.{pFiltro.Revenda}";

                selRegistro.execute();

                return selRegistro;
            }
            catch (Exception e)
            {
                throw new Exception("Falha ao carregar dados na Seleção de Empresa/Revenda. " + e.Message);
            }
        }

        /// <summary>
        /// Same picker layout as the filtered SelRegistroGerRevenda. Here any group other than 0
        /// gets a distinct inner join, so each branch with a menu row for the user appears once.
        /// The application check below can replace the query.
        /// </summary>
        public SelRegistro SelRegistroFiliaisFormacaoPreco(SelRegistroSelecionaRevenda pFiltro)
        {
            string query = "";

            if (new FuncoesGerais().BuscaGrupo(pFiltro.Usuario) == 0)
            {
                query = @"select distinct EMPRESA,
                                    REVENDA,
                                    NOME_FANTASIA as ""Razão Social"" 
                               from GER_REVENDA
                              order by EMPRESA, REVENDA";
            }
            else
            {
                query = $@"select distinct GR.EMPRESA, GR.REVENDA, GR.NOME_FANTASIA
                           from GER_USUARIO_MENU GMU
                          inner join GER_REVENDA GR on (GR.EMPRESA = GMU.EMPRESA
                                                    and GR.REVENDA = GMU.REVENDA)
                          where GMU.USUARIO = {pFiltro.Usuario}
                          order by GR.EMPRESA, GR.REVENDA";
            }

            var selRegistro = new SelRegistro()
            {
                fMultiplaEscolha = true,
                fCommandText = query,
                fCampoChave = "Emp.;Rev.",
                Colunas = new string[] { "Emp.", "Rev.", "Razão Social" },
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fSelecionados = pFiltro.FilialSelecionada,
                fFuncaoPermissao = 284,
                fUsuario = pFiltro.Usuario,
                fCaption = "Seleção de Empresa/Revenda"
            };

            var usuarioModulo = new Modulos.Cadastro.Usuarios.UsuariosModulo();
            // This query is always built. It replaces the access-based query only when the
            // running application is the showroom one and the user has showroom branches.
            var queryGestaoShowroom = new Modulos.Cadastro.Usuarios.UsuariosModulo().BuscaEmpresaRevendaUsuario((int)Constantes.TIPOMENU.GestaoShowroom, pFiltro.Usuario, indice: 1);
            // Keeps the access-based query unless the application name is the showroom one and the
            // user has showroom company and branch rows.
            if (ContextRequest.GetContextNomeAplicativo("MelveLinPrincipal") != "MelveLinGestaoShowroom" || !usuarioModulo.PossuiEmpresaRevendaUsuario((int)Constantes.TIPOMENU.GestaoShowroom, pFiltro.Usuario))
            {
                selRegistro.fCommandText = query;
            }
            else
            {
                selRegistro.fCommandText = queryGestaoShowroom;
            }

            selRegistro.execute();

            return selRegistro;
        }

        #endregion

        #region Funções diversas
        /// <summary>
        /// retorna o valor da coluna informada da Ger_Revenda, usado principalmente na busca do MODELO_TABELA
        /// para saber se é MODNFE ou MODNFCE
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="coluna"></param>
        /// <returns></returns>
        public static string BuscaGerRevenda(int empresa, int revenda, string coluna)
        {
            // Any column name containing "TIPOMARCA" is replaced whole by TIPO_MARCA. The name is
            // placed into the SQL as text, so it must be a real GER_REVENDA column. This reads
            // through Conexao.GetInstance rather than a DbContext.
            if (coluna.Contains("TIPOMARCA"))
                coluna = "TIPO_MARCA";

            string query =
                $"select {coluna} from GER_REVENDA where EMPRESA = {empresa} and REVENDA = {revenda}";

            return Conexao.GetInstance().GetScalar<string>(query);
        }

        /// <summary>
        /// retorna a % de ICMS da Ger_Revenda
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <returns></returns>
        public static double RetornaIcmsIterEstadual(int empresa, int revenda)
        {
            string query =
                $@"select ICMS_INTERESTADUAL from GER_REVENDA
                where EMPRESA = {empresa} and REVENDA = {revenda}";

            // A missing row or a null column both give 0.
            return Conexao.GetInstance().GetScalar<double?>(query, typeof(double)) ?? 0;
        }

        /// <summary>
        /// UF (state) of the branch, from GER_REVENDA.UF; null when the branch does not exist.
        /// </summary>
        public static string GetUF(int empresa, int revenda)
        {
            // Creates a module only to reach a DbContext, and binds the pair as :empresa and
            // :revenda parameters.
            var modulo = new GerRevendaModulo();
            return modulo.DbContext.ObterScalar<string>("SELECT UF FROM GER_REVENDA WHERE EMPRESA = :empresa AND REVENDA = :revenda",
                new { empresa, revenda });
        }

        /// <summary>
        /// PIS/COFINS rates and the ICMS flags of the branch (GER_REVENDA); an unknown branch gives
        /// zero rates and empty flags, never null.
        /// </summary>
        public static AliquotasPisCofinsModel BuscaAliquotasPisCofins(int empresa, int revenda)
        {
            var modulo = new GerRevendaModulo();
            // Only the two rates are coalesced in SQL; the flags of a found row come through as
            // stored, and the default object applies only when no row exists.
            return modulo.DbContext.Obter<AliquotasPisCofinsModel>(
                       @"SELECT UF Uf,
                                COALESCE(PCT_PIS, 0) PctPis,
                                COALESCE(PCT_COFINS, 0) PctCofins,
                                UTILIZA_SUFRAMA_NORDESTE UtilizaSuframaNordeste,
                                ICMSDESONERADO_NOVAFORMULA IcmsDesonerado,
                                COMO_CALCULAR_ICMS_COMO_DESC ComoCalcularIcmsComoDesconto
                           FROM GER_REVENDA
                          WHERE EMPRESA = :empresa AND REVENDA = :revenda",
                       new { empresa, revenda })
                   ?? new AliquotasPisCofinsModel { PctPis = 0, PctCofins = 0, IcmsDesonerado = 'N', UtilizaSuframaNordeste = 'N' };
        }

        /// <summary>
        /// True when the branch has GER_REVENDA.UTILIZA_SUFRAMA_NORDESTE = 'S' (PIS/COFINS then come
        /// from GER_REVENDA rather than from the item).
        /// </summary>
        public static bool UtilizaSuframaNordeste(int empresa, int revenda)
        {
            var modulo = new GerRevendaModulo();
            var utiliza = modulo.DbContext.ObterScalar<string>("SELECT UTILIZA_SUFRAMA_NORDESTE FROM GER_REVENDA WHERE EMPRESA = :empresa AND REVENDA = :revenda",
                new { empresa, revenda });
            // Any other stored value, including null or a missing row, gives false.
            return utiliza == "S";
        }

        /// <summary>
        /// Brand (GER_REVENDA.MARCA) of the branch this module was built for (Empresa, Revenda).
        /// </summary>
        internal string Marca => ObterMarca(Empresa, Revenda);

        /// <summary>
        /// CNPJ (GER_REVENDA.CNPJ) of the branch this module was built for (Empresa, Revenda).
        /// </summary>
        internal string CNPJ => ObterCnpj(Empresa, Revenda);

        /// <summary>
        /// Brand type (GER_REVENDA.TIPO_MARCA) of the branch this module was built for.
        /// </summary>
        internal string TipoMarca => ObterDadosMarca(Empresa, Revenda)?.TipoMarca;

        /// <summary>
        /// Blocks the sale of new vehicles with an open internal order (GER_REVENDA.BLOQ_VENDA_VEIC_NOVO_OS_INT) of
        /// the branch this module was built for.
        /// </summary>
        internal string BloqVendaVeicNovoOsInt => ObterValorCampo<string>(Empresa, Revenda, "BLOQ_VENDA_VEIC_NOVO_OS_INT");

        /// <summary>
        /// Blocks the sale of used vehicles with an open internal order (GER_REVENDA.BLOQ_VENDA_VEIC_USADO_OS_INT) of
        /// the branch this module was built for.
        /// </summary>
        internal string BloqVendaVeicUsadoOsInt => ObterValorCampo<string>(Empresa, Revenda, "BLOQ_VENDA_VEIC_USADO_OS_INT");

        /// <summary>
        /// Reads through this instance's DbContext with bound parameters; SelRegistroGerRevenda
        /// case 6 calls ObterNomeFantasia the same way.
        /// </summary>
        public string RetornaRazaoSocial(int empresa, int revenda)
            => DbContext.ObterScalar<string>("SELECT RAZAO_SOCIAL FROM GER_REVENDA WHERE EMPRESA = :empresa AND REVENDA = :revenda",
                new { empresa, revenda });

        public string ObterNomeFantasia(int empresa, int revenda)
            => DbContext.ObterScalar<string>("SELECT NOME_FANTASIA FROM GER_REVENDA WHERE EMPRESA = :empresa AND REVENDA = :revenda",
                new { empresa, revenda });

        /// <summary>
        /// True when the branch uses the EL integration (GER_REVENDA.INTEGRACAO_EL = 'S').
        /// </summary>
        public bool GetUsaIntegracaoEL(int empresa, int revenda)
            => DbContext.ObterScalar<string>("SELECT INTEGRACAO_EL FROM GER_REVENDA WHERE EMPRESA = :empresa AND REVENDA = :revenda",
                new { empresa, revenda }) == "S";

        /// <summary>
        /// Assembler flag (GER_REVENDA.REVENDA_MONTADORA, 'S' or 'N') of the branch this module was built for.
        /// </summary>
        internal string RevendaMontadora => ObterGerRevenda(Empresa, Revenda)?.RevendaMontadora?.ToString();

        /// <summary>
        /// Same result as ObterNomeFantasia.
        /// </summary>
        public string RetornaNomeFantasia(int empresa, int revenda)
            => ObterNomeFantasia(empresa, revenda);

        /// <summary>
        /// Forwards to ObterUF with the caller's transaction, so the read can take part in that
        /// transaction.
        /// </summary>
        public string ObterUf(int empresa, int revenda, IDbTransaction transaction = null)
            => ObterUF(empresa, revenda, transaction);

        /// <summary>
        /// Customer code of the branch itself (GER_REVENDA.CLIENTE); null when the branch has none.
        /// </summary>
        public int? ObterRevendaCliente(int empresa, int revenda, IDbTransaction transaction = null)
            => (int?)ClienteRevenda(empresa, revenda, transaction);

        /// <summary>
        /// True when the branch adds the sharing surcharge (GER_REVENDA.USAR_PER_ACRESCIMO_PARTILHA = 'S').
        /// </summary>
        public static bool GetAcrescimoPartilha(int empresa, int revenda)
            => new GerRevendaModulo().ObtemUsarPerACrescimoPartilha(empresa, revenda) == 'S';

        /// <summary>
        /// True when parts prices use four decimal places (GER_REVENDA.USAR_4DECIMAIS_PECAS = 'S').
        /// </summary>
        public static bool UsaQuatroCasasDecimais(int empresa, int revenda)
            => new GerRevendaModulo().DbContext.ObterScalar<string>("SELECT USAR_4DECIMAIS_PECAS FROM GER_REVENDA WHERE EMPRESA = :empresa AND REVENDA = :revenda",
                new { empresa, revenda }) == "S";

        /// <summary>
        /// SELECT of every GER_REVENDA column that GerRevendaCompleto maps with [Column], each aliased
        /// to its property, for one company and branch. Built once from the model.
        /// </summary>
        private static readonly Lazy<string> sqlObterGerRevenda = new Lazy<string>(() =>
        {
            // For each public instance property of GerRevendaCompleto, the column name comes from
            // the project's ColumnAttribute.NomeColuna, then from the DataAnnotations Column Name,
            // then from the property name in upper case. The property name is appended as the
            // alias. For example, a property PctPis with no attribute yields "PCTPIS PctPis".
            var colunas = typeof(GerRevendaCompleto).GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance)
                .Select(p => (System.Reflection.CustomAttributeExtensions.GetCustomAttribute<MelveLin.Utils.ColumnAttribute>(p)?.NomeColuna
                              ?? System.Reflection.CustomAttributeExtensions.GetCustomAttribute<System.ComponentModel.DataAnnotations.Schema.ColumnAttribute>(p)?.Name
                              ?? p.Name.ToUpperInvariant()) + " " + p.Name);

            // Lazy builds this text once, on first use, and every later ObterGerRevenda call
            // reuses the cached string.
            return "SELECT " + string.Join(",\n       ", colunas) + "\n  FROM GER_REVENDA\n WHERE EMPRESA = :empresa\n   AND REVENDA = :revenda";
        });

        /// <summary>
        /// The full GER_REVENDA record of one company and branch; null when the branch does not exist.
        /// </summary>
        public GerRevendaCompleto ObterGerRevenda(int empresa, int revenda, IDbTransaction transaction = null)
            => DbContext.Obter<GerRevendaCompleto>(sqlObterGerRevenda.Value, new { empresa, revenda }, transaction);

        #endregion
    }
}
