/*
 * Reads brand data from GER_MARCA, sometimes joined with GER_REVENDA and GER_USUARIO_MENU, and
 * returns it as model lists, single values, existence checks, paginated results or configured
 * SelRegistro pickers. Most picker builders fill the same SelRegistro fields (key and description
 * columns, record and field separators, column captions, SQL text, preselected keys) and then call
 * execute. Some methods query through the shared Conexao.GetInstance() connection, and others
 * through the DbContext given to the constructor; the parameterless constructor passes null to the
 * base. BuscaMarcaUsuario produces the SQL for SelRegistroMarcaUsuario, and MontaListaMarcas
 * builds the IN list for PossuiMarcas.
 */
using System;
using System.Collections.Generic;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils;
using MelveLin.DTO.Models.Geral;
using System.Data;
using MelveLin.Infra.Interfaces;
using MelveLin.Utils.Model;

namespace MelveLin.Geral.Modulos
{
    public class GerMarcaModulo : BuscaSelRegistro
    {
        public GerMarcaModulo() : base(null) { }
        public GerMarcaModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        /// <summary>
        /// An empty marca lists every brand, and any other value adds a MARCA filter with embedded
        /// single quotes doubled, so "A'B" becomes where MARCA = 'A''B'. A null marca passes the !=
        /// "" test, and the null concatenates as empty, so it filters on MARCA = '' instead of
        /// listing all brands. When IncluirSelecione is true, a placeholder with marca "-1" and
        /// name "SELECIONE" is placed ahead of the database rows.
        /// </summary>
        public List<GerMarcaModel> SelecionarMarca(string marca = "", bool IncluirSelecione = true)
        {
            string sql;

            sql = "   select MARCA marca,          NOME_MARCA nomeMarca     from GER_MARCA ";

            if (marca != "") sql = sql + " where MARCA = '" + marca?.Replace("'", "''") + "'";
            sql += " order by MARCA ";

            var listMarcaRetorno = new List<GerMarcaModel>();
            if (IncluirSelecione) listMarcaRetorno.Add(new GerMarcaModel { marca = "-1", nomeMarca = "SELECIONE" });
            listMarcaRetorno.AddRange(Conexao.GetInstance().ObterLista<GerMarcaModel>(sql));
            return listMarcaRetorno;
        }

        /// <summary>
        /// Uses a module instance only as the source of Selecionados. Keys are not string-typed,
        /// and the separators "." and "," split fields within a record and records from each other.
        /// Passing inativa as true keeps only rows whose INATIVA is 'N' or null; false lists every
        /// brand.
        /// </summary>
        public SelRegistro SelRegistroMarca(GerMarcaModulo pFiltro, bool inativa = false, bool multiplaEscolha = false)
        {
            SelRegistro vSelecionar = new SelRegistro();
            vSelecionar.fChaveTipoString = false;
            vSelecionar.fSeparadorCampo = ".";
            vSelecionar.fSeparadorRegistro = ",";
            vSelecionar.fCampoChave = "Marca";
            vSelecionar.fCampoDescricao = "Descricao";
            vSelecionar.Colunas = new String[] { "Marca", "Descricao" };
            // The interpolated hole inserts either the active-only WHERE clause or an empty
            // string, so ORDER BY follows FROM directly when inativa is false.
            vSelecionar.fCommandText = $@" select MARCA as Marca,  
                                                  NOME_MARCA as Descricao
                                               from GER_MARCA
                                               { (inativa ? $@"where INATIVA = 'N' or INATIVA is null" : "")}
                                               order by  MARCA";
            vSelecionar.fIndice = 0;
            vSelecionar.fMultiplaEscolha = multiplaEscolha;
            vSelecionar.fSelecionados = pFiltro.Selecionados;
            vSelecionar.execute();
            return vSelecionar;
        }

        /// <summary>
        /// Builds a picker whose only column, and key, is the brand name, with multiple choice
        /// forced on. Unlike the other builders it returns without calling execute.
        /// </summary>
        public SelRegistro SelRegistroMarca(string Selecionados)
        {
            SelRegistro vSelecionar = new SelRegistro();
            vSelecionar.fChaveTipoString = true;
            vSelecionar.fSeparadorRegistro = ",";
            vSelecionar.fCampoChave = "Descrição";
            vSelecionar.Colunas = new String[] { "Descrição" };
            vSelecionar.fCommandText = $@" select NOME_MARCA
                                               from GER_MARCA
                                               order by  MARCA";
            vSelecionar.fIndice = 0;
            vSelecionar.fMultiplaEscolha = true;
            vSelecionar.fSelecionados = Selecionados;
            return vSelecionar;
        }

        /// <summary>
        /// Runs the same SQL as the GerMarcaModulo overload, but takes the key type and multiple
        /// choice from the filter object and sets no field separator.
        /// </summary>
        public SelRegistro SelRegistroMarca(GerMarcaSelRegistro pFiltro, bool inativa = false)
        {
            SelRegistro vSelecionar = new SelRegistro();
            vSelecionar.fChaveTipoString = pFiltro.ChaveTipoString;
            vSelecionar.fSeparadorRegistro = ",";
            vSelecionar.fCampoChave = "Marca";
            vSelecionar.fCampoDescricao = "Descricao";
            vSelecionar.Colunas = new String[] { "Marca", "Descricao" };
            vSelecionar.fCommandText = $@" select MARCA as Marca,  
                                                  NOME_MARCA as Descricao
                                               from GER_MARCA
                                               { (inativa ? $@"where INATIVA = 'N' or INATIVA is null" : "")}
                                               order by  MARCA";
            vSelecionar.fIndice = 0;
            vSelecionar.fMultiplaEscolha = pFiltro.MultiplaEscolha;
            vSelecionar.fSelecionados = pFiltro.Selecionados;
            vSelecionar.execute();
            return vSelecionar;
        }

        /// <summary>
        /// Returns the MARCA of the store row matching the company and store pair. Both arguments
        /// are ints, so the interpolation inserts plain digits.
        /// </summary>
        public static string ObterMarca(int Empresa, int Revenda)
        {
            var sql = $@"select MARCA from GER_REVENDA where EMPRESA = {Empresa} and REVENDA = {Revenda}";
            return Conexao.GetInstance().GetScalar<string>(sql);
        }


        /// <summary>
        /// Returns true when at least one GER_REVENDA row uses a brand from the comma-separated
        /// list. Any exception, including one raised while building the SQL or running the query,
        /// is swallowed and reported as false.
        /// </summary>
        public static bool PossuiMarcas(string Marcas)
        {
            try
            {
                var sql = $@"select count(0) from GER_REVENDA where MARCA in (" + MontaListaMarcas(Marcas) + ")";
                Conexao.GetInstance().setInternal(true);
                return Conexao.GetInstance().GetScalar<int>(sql) > 0;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Splits on commas and trims each item. An item already wrapped in quotes and at least two
        /// characters long has the quotes stripped and doubled quotes undone, and every item is
        /// then rewrapped with embedded quotes doubled. For example, "A, 'B', O'X" becomes
        /// 'A','B','O''X'. Null or empty input yields the single item ''.
        /// </summary>
        private static string MontaListaMarcas(string marcas)
        {
            var itens = (marcas ?? string.Empty).Split(',');
            for (int i = 0; i < itens.Length; i++)
            {
                var item = itens[i].Trim();
                if (item.Length >= 2 && item.StartsWith("'") && item.EndsWith("'"))
                    item = item.Substring(1, item.Length - 2).Replace("''", "'");
                itens[i] = "'" + item.Replace("'", "''") + "'";
            }
            return string.Join(",", itens);
        }

        /// <summary>
        /// Returns only active brands (INATIVA 'N' or null) in no particular order. It needs the
        /// DbContext constructor, because it queries through DbContext.
        /// </summary>
        public List<GerMarcaSimplesModel> ObterLista()
        {
            var sql = $"Select MARCA Marca, NOME_MARCA Nome From GER_MARCA Where INATIVA = 'N' or INATIVA is null";

            return DbContext.ObterLista<GerMarcaSimplesModel>(sql);
        }

        /// <summary>
        /// Delegates to the base ExisteRegistro with the table, a bound condition and an anonymous
        /// parameter object, inside the caller's transaction when one is given.
        /// </summary>
        public bool ExisteRegistro(string pMarca, IDbTransaction transaction = null)
        {
            return this.ExisteRegistro("GER_MARCA", "MARCA = :Marca", new { Marca = pMarca }, transaction);
        }

        /// <summary>
        /// The inner join with DISTINCT limits the list to brands that have at least one
        /// GER_REVENDA row, each listed once. Preselected keys come from this instance's own
        /// Selecionados.
        /// </summary>
        public SelRegistro SelRegistroMarcaRevenda()
        {
            SelRegistro vSelecionar = new SelRegistro();
            vSelecionar.fChaveTipoString = true;
            vSelecionar.fSeparadorRegistro = ",";
            vSelecionar.fCampoChave = "Cód.";
            vSelecionar.Colunas = new String[] { "Cód.", "Descrição" };
            vSelecionar.fCommandText = $@" SELECT distinct GR.MARCA, 
                                                            M.NOME_MARCA 
                                                            FROM GER_REVENDA GR 
                                                            inner join GER_MARCA M on (M.MARCA = GR.MARCA) order by GR.MARCA";
            vSelecionar.fIndice = 0;
            vSelecionar.fMultiplaEscolha = false;
            vSelecionar.fSelecionados = Selecionados;
            vSelecionar.execute();
            return vSelecionar;
        }

        public string ObterNomeMarca(string marca)
        {
            var sql = $@"SELECT NOME_MARCA FROM GER_MARCA WHERE MARCA = :marca ";

            return DbContext.ExecuteScalar<string>(sql, new { marca = marca });
        }

        /// <summary>
        /// Active here means COALESCE(INATIVA,'N') &lt;&gt; 'S', so any value other than 'S' counts
        /// as active. ObterLista, by contrast, accepts only 'N' or null.
        /// </summary>
        public SQLPaginacaoResultado<GerMarcaPaginadoFiltroResult> ObterGerMarcaPaginado(SQLPaginacaoRequest<GerMarcaPaginadoFiltroResult, SQLPaginacaoDadosAdicionaisVazio> request)
        {
            var sql = $"Select MARCA Marca, NOME_MARCA NomeMarca From GER_MARCA Where COALESCE(INATIVA,'N') <> 'S' ";
            return new MelveLin.Utils.CNPComponentes.SQLPaginacao().SQLPaginationExecute<GerMarcaPaginadoFiltroResult, SQLPaginacaoDadosAdicionaisVazio, GerMarcaPaginadoFiltroResult>(request, sql.ToString(), true, "MARCA");
        }

        /// <summary>
        /// fIndice is set to 0 whatever indice holds, and the command text is assigned only when
        /// indice is 0. For other values execute runs with whatever fCommandText SelRegistro
        /// already has.
        /// </summary>
        public SelRegistro SelRegistroMarcaIndice(BuscaSelRegistro model, int indice = 0, bool multiplaEscolha = false)
        {
            SelRegistro vSelecionar = new SelRegistro();
            vSelecionar.fChaveTipoString = true;
            vSelecionar.fSeparadorRegistro = ",";
            vSelecionar.fCampoChave = "Cód.";
            vSelecionar.fCampoDescricao = "Descrição";
            vSelecionar.Colunas = new string[] { "Cód.", "Descrição" };
            vSelecionar.fIndice = 0;
            vSelecionar.fMultiplaEscolha = multiplaEscolha;
            vSelecionar.fSelecionados = model.Selecionados;
            if (indice == 0)
            {
                vSelecionar.fCommandText = "SELECT distinct M.MARCA, M.NOME_MARCA FROM GER_MARCA M ";
            }
            vSelecionar.execute();
            return vSelecionar;
        }

        /// <summary>
        /// Takes its SQL from BuscaMarcaUsuario, so the user and menu decide whether all brands or
        /// only the user's brands are listed.
        /// </summary>
        public SelRegistro SelRegistroMarcaUsuario(int pMenu, int pUsuario)
        {
            SelRegistro vSelecionar = new SelRegistro();
            vSelecionar.fChaveTipoString = true;
            vSelecionar.fSeparadorRegistro = ",";
            vSelecionar.fCampoChave = "Cód.";
            vSelecionar.Colunas = new String[] { "Cód.", "Descrição" };
            vSelecionar.fCommandText = BuscaMarcaUsuario(pMenu, pUsuario);
            vSelecionar.fIndice = 0;
            vSelecionar.fMultiplaEscolha = false;
            vSelecionar.fSelecionados = Selecionados;
            vSelecionar.execute();
            return vSelecionar;
        }

        /// <summary>
        /// A user id of 0, or a user whose BuscaGrupo result is 0, gets every brand that has a
        /// store. Because of the short-circuit, BuscaGrupo is not called for user 0. Any other user
        /// gets only brands of the stores linked to that user and menu in GER_USUARIO_MENU.
        /// </summary>
        public string BuscaMarcaUsuario(int pMenu, int pUsuario)
        {
            var funcoes = new FuncoesGerais();
            if (pUsuario == 0 || funcoes.BuscaGrupo(pUsuario) == 0)
            {
                return $@"SELECT distinct GR.MARCA, 
                                         M.NOME_MARCA 
                                    FROM GER_REVENDA GR 
                              INNER JOIN GER_MARCA M ON (M.MARCA = GR.MARCA) 
                                ORDER BY GR.MARCA";
            }
            else
            {
                return $@"SELECT distinct GR.MARCA, 
                                         M.NOME_MARCA 
                                    FROM GER_USUARIO_MENU GUM 
                              INNER JOIN GER_REVENDA GR ON (GR.EMPRESA = GUM.EMPRESA
                                                            AND GR.REVENDA = GUM.REVENDA)
                              INNER JOIN GER_MARCA M ON (M.MARCA = GR.MARCA)
                                   WHERE GUM.USUARIO = {pUsuario} 
                                     AND GUM.MENU    = {pMenu}
                                ORDER BY GR.MARCA";
            }
        }

        /// <summary>
        /// Joins the store pairs from GerRevendaModulo as "empresa.revenda" items separated by
        /// commas, the same separators the first SelRegistroMarca overload uses. Pairs (1,2) and
        /// (1,5) give "1.2,1.5", and an empty list gives an empty string.
        /// </summary>
        public string BuscaRevendaMarcaUsuario(int pMenu, int pUsuario, string pParca)
        {
            var revendaModulo = new GerRevendaModulo();
            var empresas = revendaModulo.BuscaRevendaMarcaUsuario(pMenu, pUsuario, pParca);
            string result = string.Empty;
            empresas.ForEach(empresaRevenda =>
            {
                if (string.IsNullOrEmpty(result))
                {
                    result = empresaRevenda.Empresa + "." + empresaRevenda.Revenda;
                }
                else
                {
                    result += "," + empresaRevenda.Empresa + "." + empresaRevenda.Revenda;
                }
            });
            return result;
        }

        /// <summary>
        /// Inserts only MARCA and NOME_MARCA, bound from the model's properties. It reports the
        /// outcome as a message based on the affected row count, while exceptions from Execute
        /// still propagate.
        /// </summary>
        public string InsertMarca(GerMarcaModel marcaModel, IDbTransaction transaction = null)
        {

            var sql = @"INSERT INTO GER_MARCA (MARCA ,NOME_MARCA) VALUES (:marca,:nomeMarca)";

            if (DbContext.Execute(sql, marcaModel, transaction) > 0)
            {
                return "Registro gravado com sucesso";
            }
            else
            {
                return "Nenhum registro foi gravado";
            }
        }

        public List<GerMarcaModel> ObterListaGerMarca(GerMarcaModel gerMarcaModel, IDbTransaction transaction = null)
        {
            // WHERE 1=1 lets each optional filter be appended as an AND clause without tracking
            // whether it is the first condition.
            var sql = @"SELECT 
						MARCA Marca,
						NOME_MARCA NomeMarca,
						MARCA_SIGA MarcaSiga,
						MARCA_WEBMOTORS MarcaWebmotors,
						SISTEMATICA Sistematica,
						CODIGO_ESTOQUEVEIC_MMC CodigoEstoqueveicMmc,
						ID_MARCA_H3S IdMarcaH3s,
						LOGO_MARCA LogoMarca,
						INATIVA Inativa,
						CODIGO_ABRAC CodigoAbrac,
						COD_MARCA_RALRETOR CodMarcaRalretor,
						CD_MARCA_RIM_DRABETIX CdMarcaRimDrabetix
					FROM GER_MARCA 
					WHERE 1=1 ";
            if (!string.IsNullOrEmpty(gerMarcaModel.marca))
                sql += " AND MARCA = :marca ";

            if (!string.IsNullOrEmpty(gerMarcaModel.nomeMarca))
                sql += " AND NOME_MARCA = :nomeMarca ";


            // The whole model is the parameter object, so :marca and :nomeMarca bind to its
            // properties. Null or empty fields add no clause, and an empty model returns every
            // brand.
            return DbContext.ObterLista<GerMarcaModel>(sql, gerMarcaModel, transaction);
        }

        public GerMarcaModel ObterRegistroGerMarca(string marca, IDbTransaction transaction = null)
        {
            var sql = @"SELECT 
						MARCA Marca,
						NOME_MARCA NomeMarca,
						MARCA_SIGA MarcaSiga,
						MARCA_WEBMOTORS MarcaWebmotors,
						SISTEMATICA Sistematica,
						CODIGO_ESTOQUEVEIC_MMC CodigoEstoqueveicMmc,
						ID_MARCA_H3S IdMarcaH3s,
						LOGO_MARCA LogoMarca,
						INATIVA Inativa,
						CODIGO_ABRAC CodigoAbrac,
						COD_MARCA_RALRETOR CodMarcaRalretor,
						CD_MARCA_RIM_DRABETIX CdMarcaRimDrabetix
					FROM GER_MARCA 
					WHERE 
						MARCA = :marca";

            // Looks up one brand by key. The anonymous object supplies the :marca parameter.
            return DbContext.Obter<GerMarcaModel>(sql, new { marca }, transaction);
        }
        /// <summary>
        /// Filters on INATIVA = 'N' only, so rows with a null INATIVA are left out here, unlike the
        /// other active-only queries. Results are ordered by name rather than code.
        /// </summary>
        public SelRegistro SelRegistroGerMarca(BuscaSelRegistro filtro, Boolean multiplaEscolha = false)
        {
            SelRegistro vSelecionar = new SelRegistro
            {
                fChaveTipoString = true,
                fSeparadorRegistro = ",",
                fCampoChave = "Marca",
                fCampoDescricao = "Descricao",
                Colunas = new String[] { "Marca", "Descricao" },
                fCommandText = $@" select MARCA as Marca,  
                                          NOME_MARCA as Descricao
                                   from GER_MARCA
                                   where INATIVA = 'N' 
                                   order by NOME_MARCA ",
                fIndice = 0,
                fMultiplaEscolha = multiplaEscolha,
                fSelecionados = filtro.Selecionados
            };

            vSelecionar.execute();

            return vSelecionar;
        }

        /// <summary>
        /// Sets a caption and no separators, keeps rows with INATIVA 'N' or null, sorts by name and
        /// allows a single choice only.
        /// </summary>
        public SelRegistro SelRegistroMarcaModel(BuscaSelRegistro pFiltro)
        {
            SelRegistro vSelecionar = new SelRegistro();
            vSelecionar.fChaveTipoString = false;
            vSelecionar.fCampoChave = "Marca";
            vSelecionar.fCampoDescricao = "Nome";
            vSelecionar.fCaption = "Seleção Marca";
            vSelecionar.Colunas = new String[] { "Marca", "Nome" };
            vSelecionar.fCommandText = $@"
                                Select MARCA, NOME_MARCA from GER_MARCA
                                    where INATIVA = 'N' 
                                       or INATIVA IS  NULL 
                                    order by NOME_MARCA ";
            vSelecionar.fIndice = 0;
            vSelecionar.fMultiplaEscolha = false;
            vSelecionar.fSelecionados = pFiltro.Selecionados;

            vSelecionar.execute();
            return vSelecionar;
        }

    }
}
