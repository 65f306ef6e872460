/*
 * Reads and writes the PEC_GRUPO table of part groups, keyed by MARCA and GRUPO and also carrying
 * EMPRESA. Most methods build a SelRegistro pick list: they set the key fields, separators,
 * columns, SQL text and preselected keys, then call execute last and hand back the filled object.
 * Other methods read one row, read lists or a paginated page, or insert and update rows through
 * the DbContext inherited from BaseModulo. Methods that take an optional IDbTransaction pass it
 * on, so a caller can run several reads and writes as one unit of work.
 */
using Dapper;
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Utils.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using static Dapper.SqlMapper;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils;
using Microsoft.IdentityModel.Tokens;

namespace MelveLin.Pecas.Modulos
{
    /// <summary>
    /// Holds no state of its own; every method works only through its arguments and the inherited
    /// DbContext.
    /// </summary>
    public class PecGrupoModulo : BaseModulo
    {
        /// <summary>
        /// Chains to the other constructor with a null context. Only the SelRegistro and static
        /// methods avoid DbContext.
        /// </summary>
        public PecGrupoModulo() : this(null)
        {
        }

        /// <summary>
        /// The context given here is what every DbContext query and Execute call in this class runs
        /// against.
        /// </summary>
        public PecGrupoModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        public SelRegistro SelPecGrupos(SelPecGruposModel selGrupos)
        {
            SelRegistro clsSel = new SelRegistro();
            // In maintenance mode the key is the group alone and only one row can be picked, as
            // set below. Otherwise the key is the Marca and Grupo pair, listed with ';' between
            // field names, and several rows can be picked.
            clsSel.fCampoChave = selGrupos.AbaManutencao ? "Grupo" : "Marca;Grupo;";
            clsSel.fChaveTipoString = false;
            clsSel.fSeparadorCampo = ".";
            clsSel.fSeparadorRegistro = ",";
            clsSel.Colunas = new string[] { "Marca", "Grupo", "Descricao" };
            // The brand filter is joined into the SQL text with each single quote doubled, so the
            // value stays inside the quoted literal. An empty or null Marca adds no WHERE and
            // lists every row.
            clsSel.fCommandText = @"select MARCA as Marca, GRUPO as Grupo, DES_GRUPO as Descricao 
                                         from PEC_GRUPO
                                        " + (!string.IsNullOrEmpty(selGrupos.Marca) ? " where MARCA = '" + selGrupos.Marca.Replace("'", "''") + "'" : "") + @"
                                        order by GRUPO, MARCA";
            clsSel.fMultiplaEscolha = !selGrupos.AbaManutencao;
            clsSel.fSelecionados = selGrupos.Selecionados;
            clsSel.fCampoDescricao = "Descricao";
            clsSel.execute();
            return clsSel;
        }

        /// <summary>
        /// Unlike SelPecGrupos, this always filters by company and lets the caller choose single or
        /// multiple selection.
        /// </summary>
        public SelRegistro SelRegistroPecGrupo(SelRegistroPecGrupoModel request)
        {
            SelRegistro clsSel = new SelRegistro();
            clsSel.fCampoChave = "Grupo";
            clsSel.fChaveTipoString = false;
            clsSel.fCampoDescricao = "Descrição";
            clsSel.fSeparadorCampo = ".";
            clsSel.fSeparadorRegistro = ",";
            clsSel.Colunas = new string[] { "Grupo", "Descrição" };
            // Empresa is written into the text as a number. The optional brand is added as an
            // extra AND with its quotes doubled, for example O'X becomes 'O''X'.
            clsSel.fCommandText = $@"SELECT GRUPO, 
                                              DES_GRUPO
                                         FROM PEC_GRUPO
                                        WHERE EMPRESA = {request.Empresa} 
                                          {(!string.IsNullOrEmpty(request.Marca) ? " AND MARCA = '" + request.Marca.Replace("'", "''") + "'" : "")} ORDER BY GRUPO";
            clsSel.fMultiplaEscolha = request.MultiplaEscolha;
            clsSel.fSelecionados = request.Selecionados;
            clsSel.execute();
            return clsSel;
        }

        /// <summary>
        /// Always multiple choice, with a string-typed Marca;Grupo key. Its separators ("-" between
        /// fields, two spaces between records) differ from the "." and "," used by most selections
        /// here.
        /// </summary>
        public SelRegistro SelecionaGruposInventario(SelRegistroGrupoModel filtro)
        {
            SelRegistro clsSel = new SelRegistro();
            clsSel.fChaveTipoString = true;
            clsSel.fSeparadorCampo = "-";
            clsSel.fSeparadorRegistro = "  ";
            clsSel.fCampoChave = "Marca;Grupo";
            clsSel.Colunas = new string[] { "Grupo", "Marca", "Descrição" };

            // A zero flag restricts the list to filtro.Empresa. Any other value drops the company
            // filter and lists every row whose EMPRESA is positive.
            if (filtro.SomenteEmpresaLogado == 0)
            {
                clsSel.fCommandText = $@"SELECT GRUPO, MARCA, DES_GRUPO  
                                              FROM PEC_GRUPO
                                                 WHERE EMPRESA =  {filtro.Empresa} 
                                                       ORDER BY GRUPO";
            }
            else
            {
                clsSel.fCommandText = @"SELECT GRUPO, MARCA, DES_GRUPO  
                                              FROM PEC_GRUPO
                                                 WHERE EMPRESA > 0 
                                                       ORDER BY GRUPO";
            }

            clsSel.fIndice = 0;
            clsSel.fMultiplaEscolha = true;
            clsSel.fSelecionados = filtro.Selecionados;
            clsSel.execute();
            return clsSel;
        }

        /// <summary>
        /// The separators, key and selection mode default to the values the other selections use,
        /// but callers can override them. The query has no filter, so every brand and company
        /// appears.
        /// </summary>
        public SelRegistro SelPecGruposMarca(BuscaSelRegistro filtro, bool multiplaescolha = true, string separadorCampo = ".", string separadorRegistro = ",", string campoChave = "Grupo;Marca;")
        {
            SelRegistro clsSel = new SelRegistro();
            clsSel.fCampoChave = campoChave;
            clsSel.fChaveTipoString = false;
            clsSel.fCaption = "Seleção dos Grupos";
            clsSel.fSeparadorCampo = separadorCampo;
            clsSel.fSeparadorRegistro = separadorRegistro;
            clsSel.Colunas = new string[] { "Grupo", "Marca", "Descricao" };
            clsSel.fCommandText = @"select GRUPO as Grupo,MARCA as Marca, DES_GRUPO as Descricao 
                                         from PEC_GRUPO
                                        order by GRUPO, MARCA";
            clsSel.fMultiplaEscolha = multiplaescolha;
            clsSel.fSelecionados = filtro.Selecionados;
            clsSel.execute();
            return clsSel;
        }

        /// <summary>
        /// Always single choice and filtered by brand like SelPecGruposCodDesc's sibling
        /// SelPecGrupos. It differs only in the column headings and the key name "Grupo/Linha".
        /// </summary>
        public SelRegistro SelPecGruposCodDesc(SelPecGruposModel selGrupos)
        {
            SelRegistro clsSel = new SelRegistro();
            clsSel.fCampoChave = "Grupo/Linha";
            clsSel.fCampoDescricao = "Descrição";
            clsSel.fChaveTipoString = false;
            clsSel.fSeparadorCampo = ".";
            clsSel.fSeparadorRegistro = ",";
            clsSel.Colunas = new string[] { "Marca", "Grupo/Linha", "Descrição" };
            clsSel.fCommandText = @"select MARCA as Marca, GRUPO as Grupo, DES_GRUPO as Descricao 
                                         from PEC_GRUPO
                                        " + (!string.IsNullOrEmpty(selGrupos.Marca) ? " where MARCA = '" + selGrupos.Marca.Replace("'", "''") + "'" : "") + @"
                                        order by GRUPO, MARCA";
            clsSel.fMultiplaEscolha = false;
            clsSel.fSelecionados = selGrupos.Selecionados;
            clsSel.execute();
            return clsSel;
        }

        /// <summary>
        /// Builds only the SELECT and optional WHERE. Paging, counting and ordering are handed to
        /// SQLPaginacao along with the request.
        /// </summary>
        public SQLPaginacaoResultado<PecGrupoPaginadoResultado> SelPecGruposPaginado(SQLPaginacaoRequest<PecGrupoPaginadoFiltro, PecGrupoPaginadoDadosAdicionais> request)
        {
            var query = new StringBuilder(
                     @" select MARCA as Marca, GRUPO as Grupo, DES_GRUPO as Descricao 
                                         from PEC_GRUPO ");

            // Null-conditional access treats a missing request or missing DadosAdicionais the same
            // as an empty brand, so no WHERE is added.
            if (!string.IsNullOrEmpty(request?.DadosAdicionais?.Marca))
            {
                // Uses a bound :Marca placeholder rather than joining the value into the text, as
                // the SelRegistro methods do.
                query.Append($@" where MARCA = :Marca ");
            }

            // The boolean repeats the test above, so it is true exactly when a WHERE clause was
            // appended. The last argument is the ordering, GRUPO then MARCA.
            return new SQLPaginacao().SQLPaginationExecute<PecGrupoPaginadoFiltro, PecGrupoPaginadoDadosAdicionais, PecGrupoPaginadoResultado>(
                request, query.ToString(), ((!string.IsNullOrEmpty(request?.DadosAdicionais?.Marca))), "GRUPO, MARCA");
        }

        /// <summary>
        /// Returns one entry per brand that has this group number. An unknown group gives an empty
        /// list, not an error.
        /// </summary>
        public List<RetornaCriaGrupo> RetornaGrupoRentabilidade(int grupo)
        {
            try
            {
                // The two cast(0 ...) columns make ValorRentabilidade and ValorVenda come back as
                // zero for every row.
                string query = @" SELECT MARCA Marca,
                                 GRUPO Grupo,
                                 PERCENTUAL_RENTABILIDADE PercentualRentabilidade,
                                 PERC_RENTABILIDADE_ATACADO PercentualRentabilidadeAtacado,
                                 cast(0 as numeric(5, 2)) ValorRentabilidade,
                                 cast(0 as numeric(5, 2)) ValorVenda
                                 from PEC_GRUPO
                                 where GRUPO = :grupo";

                return DbContext.ObterLista<RetornaCriaGrupo>(query,new { grupo });
            }
            catch (Exception ex)
            {
                // Any failure reaches callers as a BeltaroException whose message is the full text
                // of the original exception, including its stack trace.
                throw new BeltaroException(ex.ToString());
            }
        }

        /// <summary>
        /// True only when the stored flag is 'S'. A missing row or a null column becomes 'N', and
        /// so does any other letter, so the result is false.
        /// </summary>
        public bool GrupoMontadora(int grupo, string marca, IDbTransaction transaction = null)
        {
            var query = @"SELECT
	                                PG.GRUPO_DA_MONTADORA
                                FROM
	                                PEC_GRUPO PG
                                WHERE
	                                PG.GRUPO = :Grupo
	                                AND PG.MARCA = :Marca";

            // Example: a row with GRUPO_DA_MONTADORA = 'S' gives true. No matching row gives null,
            // which becomes 'N' and then false.
            return DbContext.ObterScalar<char?>(query, new { grupo, marca }, transaction).GetValueOrDefault('N') == 'S';
        }

        /// <summary>
        /// Static, so it builds its list without a DbContext, unlike the instance methods.
        /// </summary>
        public static SelRegistro SelRegistroGrupoEmpresas(SelRegistroGrupoEmpresasModel pFiltro,
                                                            bool multiplaEscolha = true,
                                                            string fSeparadorCampo = "-",
                                                            string fSeparadorRegistro = "   ")
        {
            SelRegistro clsSel = new SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = "Marca;Grupo",
                fCampoDescricao = "Descrição",
                fSeparadorCampo = fSeparadorCampo,
                fSeparadorRegistro = fSeparadorRegistro,
                fCommandText = "select MARCA, GRUPO, DES_GRUPO from PEC_GRUPO ",
                Colunas = new string[] { "Marca", "Grupo", "Descrição" },
                fIndice = 0,
                fMultiplaEscolha = multiplaEscolha,
                fSelecionados = pFiltro.Selecionados
            };

            // Any flag value other than 'S' limits the list to pFiltro.Empresa. With 'S', groups
            // from all companies are listed.
            if (pFiltro.SelecionarGrupoEmpresas != 'S')
            {
                clsSel.fCommandText += $" where EMPRESA = {pFiltro.Empresa} ";
            }

            // Appended after the optional WHERE so the clauses end up in valid order. Moving it
            // earlier would put ORDER BY before WHERE.
            clsSel.fCommandText += " order by GRUPO ";

            clsSel.execute();

            return clsSel;
        }

        /// <summary>
        /// The key includes the company as well as brand and group, so the same brand and group in
        /// two companies are separate picks.
        /// </summary>
        public SelRegistro SelRegistroMdoGrupoEmpresas(SelRegistroMdoGrupoEmpresasModel pFiltro)
        {
            string query = "select EMPRESA, MARCA, GRUPO, DES_GRUPO from PEC_GRUPO ";

            // With ChkGrupo set, no filter is added and every company's groups appear. Otherwise a
            // non-empty Empresas list is turned into a condition by CNPUtils, and the single
            // Empresa is used only when that list is empty.
            if (!pFiltro.ChkGrupo)
            {
                if (!pFiltro.Empresas.IsNullOrEmpty())
                    query += " WHERE " + CNPUtils.SQLEmpresaRevendaCNPUtils(pFiltro.Empresas) + " ";
                else
                    query += $"  WHERE EMPRESA = {pFiltro.Empresa} ";
            }

            SelRegistro clsSel = new SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = "Emp;Marca;Grupo",
                fCampoDescricao = "Descrição",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCommandText = query,
                Colunas = new string[] { "Emp", "Marca", "Grupo", "Descrição" },
                fIndice = 0,
                fMultiplaEscolha = true,
                fSelecionados = pFiltro.Selecionados
            };
            clsSel.execute();

            return clsSel;
        }

        /// <summary>
        /// Looks up one row by its brand and group. Passing a transaction lets the read see
        /// uncommitted changes made in the same unit of work.
        /// </summary>
        public PecGrupoModel ObterRegistroPorMarca(string marca, int grupo, IDbTransaction transaction = null)
        {
            var query = @"SELECT MARCA marca, 
                                 GRUPO Grupo,  
                                 EMPRESA Empresa, 
                                 MODELO Modelo, 
                                 MODELO_CONSUMO ModeloConsumo, 
                                 INDICE Indice, 
                                 DES_GRUPO DesGrupo, 
                                 PCT_LUCRO PctLucro, 
                                 IDENTIFICACAO_GRUPO IdentificacaoGrupo, 
                                 GRUPO_DA_MONTADORA GrupoDaMontadora, 
                                 EDICAO_INFORMADA EdicaoInformada, 
                                 PRECO_AUTOMATICO PrecoAutomatico, 
                                 CALC_CUSTO_REPOSICAO CalcCustoReposicao, 
                                 MASCARA_CLASSIFICACAO MascaraClassificao,
                                 MASCARA_EDICAO MascaraEdicao, 
                                 CALCULO_PRECO_AUTOMATICO CalculoPrecoAutomatico, 
                                 VALOR_MINIMO_COMPRAS ValorMinimoCompras, 
                                 PERCENTUAL_RENTABILIDADE PercentualRentabilidade, 
                                 PERC_RENTABILIDADE_ATACADO PercRentabilidadeAtacado, 
                                 PRECO_REVENDA PrecoRevenda, 
                                 SCA_COD_GRUPO ScaCodGrupo, 
                                 SCA_COD_SUBGRUPO ScaCodSubgrupo, 
                                 PER_REBATE PerRebate
                            FROM PEC_GRUPO
                           WHERE MARCA = :marca
                             AND GRUPO = :grupo";

            // The anonymous object supplies the marca and grupo values for the two placeholders.
            return DbContext.Obter<PecGrupoModel>(query,new { marca, grupo}, transaction);
        }

        /// <summary>
        /// Reads the same columns as ObterRegistroPorMarca. The placeholders are bound from the
        /// Marca and Grupo of identificadorRegistro, and the result maps into the fuller
        /// PecGrupoModelCompleto.
        /// </summary>
        public PecGrupoModelCompleto ObterRegistroPecGrupo(PecGrupoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            var query = @"SELECT 
						MARCA Marca,
						GRUPO Grupo,
						EMPRESA Empresa,
						MODELO Modelo,
						MODELO_CONSUMO ModeloConsumo,
						INDICE Indice,
						DES_GRUPO DesGrupo,
						PCT_LUCRO PctLucro,
						IDENTIFICACAO_GRUPO IdentificacaoGrupo,
						GRUPO_DA_MONTADORA GrupoDaMontadora,
						EDICAO_INFORMADA EdicaoInformada,
						PRECO_AUTOMATICO PrecoAutomatico,
						CALC_CUSTO_REPOSICAO CalcCustoReposicao,
						MASCARA_CLASSIFICACAO MascaraClassificacao,
						MASCARA_EDICAO MascaraEdicao,
						CALCULO_PRECO_AUTOMATICO CalculoPrecoAutomatico,
						VALOR_MINIMO_COMPRAS ValorMinimoCompras,
						PERCENTUAL_RENTABILIDADE PercentualRentabilidade,
						PERC_RENTABILIDADE_ATACADO PercRentabilidadeAtacado,
						PRECO_REVENDA PrecoRevenda,
						SCA_COD_GRUPO ScaCodGrupo,
						SCA_COD_SUBGRUPO ScaCodSubgrupo,
						PER_REBATE PerRebate
					FROM PEC_GRUPO 
					WHERE 
						MARCA = :Marca
					AND GRUPO = :Grupo";
            
            return DbContext.Obter<PecGrupoModelCompleto>(query, identificadorRegistro, transaction);
        }

        /// <summary>
        /// Builds a report dataset that can be filtered by company list, by chosen group keys, or
        /// by both.
        /// </summary>
        public List<RennotiaRelMdoResultDtsGrupo> ObtemDadosMdoGrupos(RennotiaRelMdoParametrosModel parametros)
        {
            string query = @"SELECT 
                          GRUPO Grupo,        
                          MARCA Marca,        
                          EMPRESA Empresa,      
                          DES_GRUPO DesGrupo    
                     FROM PEC_GRUPO    ";

            // The first filter that applies must open with WHERE. This step decides whether the
            // group filter below is joined with AND or starts the WHERE itself.
            if (!parametros.EmpresasRevendas.IsNullOrEmpty())
                query += " WHERE " + CNPUtils.SQLEmpresaRevendaCNPUtils(parametros.EmpresasRevendas, "EMPRESA") + " ";

            if (!parametros.GrupoPecas.IsNullOrEmpty())
            {
                // The chosen group keys are matched against the three columns EMPRESA, MARCA and
                // GRUPO. They use the same "." field and "," record separators as most selections
                // in this class.
                if (!parametros.EmpresasRevendas.IsNullOrEmpty())
                    query += " AND (" + CNPUtils.SQLChaveCompostaCNPUtils(parametros.GrupoPecas, "EMPRESA;MARCA;GRUPO", ".", ",", "N;S;N") + ")";
                else
                    query += " WHERE (" + CNPUtils.SQLChaveCompostaCNPUtils(parametros.GrupoPecas, "EMPRESA;MARCA;GRUPO", ".", ",", "N;S;N") + ")";
            }

            return DbContext.ObterLista<RennotiaRelMdoResultDtsGrupo>(query,parametros);
        }

        /// <summary>
        /// Lists every PEC_GRUPO row with no filter, sorted by description, for a single pick keyed
        /// on the group number.
        /// </summary>
        public SelRegistro SelRegistroGrupo(BuscaSelRegistro pFiltro)
        {
            SelRegistro clsSel = new SelRegistro();
            clsSel.fChaveTipoString = false;
            clsSel.fCampoChave = "Cód.";
            clsSel.fCampoDescricao = "Descrição";
            clsSel.fCaption = "Seleção Grupo";
            clsSel.Colunas = new string[] { "Cód.", "Descrição" };
            clsSel.fCommandText = $@"
                                Select GRUPO, DES_GRUPO from PEC_GRUPO order by DES_GRUPO ";
            clsSel.fIndice = 0;
            clsSel.fMultiplaEscolha = false;
            clsSel.fSelecionados = pFiltro.Selecionados;
            clsSel.execute();
            return clsSel;
        }

        /// <summary>
        /// Takes the two masks from the row or rows with the smallest GRUPO in the whole table,
        /// whatever their brand or company. It runs with no parameters or transaction.
        /// </summary>
        public RetornaMascaraGrupoTotalModel RetornaMascaraGrupoTotal()
        {
            return DbContext.Obter<RetornaMascaraGrupoTotalModel>($@" SELECT  MASCARA_CLASSIFICACAO MascaraClassificacao,
                                                                    MASCARA_EDICAO MascaraEdicao 
                                                            FROM    PEC_GRUPO
                                                            WHERE   GRUPO = (   SELECT  MIN(GRUPO)
                                                                                FROM    PEC_GRUPO)");
        }

        /// <summary>
        /// Filters only on the fields that are filled in. With an empty Marca, Empresa 0 and an
        /// empty DesGrupo, every row is returned.
        /// </summary>
        public List<PecGrupoModel> ObterListaPecGrupo(PecGrupoModel pecGrupoModel, IDbTransaction transaction = null)
        {
            // WHERE 1 = 1 lets every optional filter below begin with AND, whichever ones are
            // added.
            var query = @"SELECT MARCA marca, 
                                 GRUPO Grupo,  
                                 EMPRESA Empresa, 
                                 MODELO Modelo, 
                                 MODELO_CONSUMO ModeloConsumo, 
                                 INDICE Indice, 
                                 DES_GRUPO DesGrupo, 
                                 PCT_LUCRO PctLucro, 
                                 IDENTIFICACAO_GRUPO IdentificacaoGrupo, 
                                 GRUPO_DA_MONTADORA GrupoDaMontadora, 
                                 EDICAO_INFORMADA EdicaoInformada, 
                                 PRECO_AUTOMATICO PrecoAutomatico, 
                                 CALC_CUSTO_REPOSICAO CalcCustoReposicao, 
                                 MASCARA_CLASSIFICACAO MascaraClassificao,
                                 MASCARA_EDICAO MascaraEdicao, 
                                 CALCULO_PRECO_AUTOMATICO CalculoPrecoAutomatico, 
                                 VALOR_MINIMO_COMPRAS ValorMinimoCompras, 
                                 PERCENTUAL_RENTABILIDADE PercentualRentabilidade, 
                                 PERC_RENTABILIDADE_ATACADO PercRentabilidadeAtacado, 
                                 PRECO_REVENDA PrecoRevenda, 
                                 SCA_COD_GRUPO ScaCodGrupo, 
                                 SCA_COD_SUBGRUPO ScaCodSubgrupo, 
                                 PER_REBATE PerRebate
                            FROM PEC_GRUPO
                            WHERE 1 = 1 ";

            if (!string.IsNullOrEmpty(pecGrupoModel.Marca))
            {
                query += @" AND MARCA = :Marca ";
            }
            // Only positive companies filter. For example, Empresa = 0 or -1 leaves EMPRESA
            // unrestricted.
            if (pecGrupoModel.Empresa > 0)
            {
                query += @" AND EMPRESA = :Empresa ";
            }
            // DesGrupo must match the whole stored description exactly; this is not a partial
            // match.
            if (!string.IsNullOrEmpty(pecGrupoModel.DesGrupo))
            {
                query += @" AND DES_GRUPO = :DesGrupo ";
            }

            return DbContext.ObterLista<PecGrupoModel>(query, pecGrupoModel, transaction);
        }

        /// <summary>
        /// Inserts one row with all columns. Each value is bound from the PecGruposItensModel
        /// member named by its placeholder, so the model must supply every name listed.
        /// </summary>
        public void CriaRegistroPecGrupo(PecGruposItensModel pecGrupos, IDbTransaction transaction = null)
        {
            // The rebate column takes the :percentualRebate placeholder, unlike the other columns,
            // whose placeholders match the aliases used by the reads.
            var query = @"INSERT INTO PEC_GRUPO (
					MARCA,
					GRUPO,
					EMPRESA,
					MODELO,
					MODELO_CONSUMO,
					INDICE,
					DES_GRUPO,
					PCT_LUCRO,
					IDENTIFICACAO_GRUPO,
					GRUPO_DA_MONTADORA,
					EDICAO_INFORMADA,
					PRECO_AUTOMATICO,
					CALC_CUSTO_REPOSICAO,
					MASCARA_CLASSIFICACAO,
					MASCARA_EDICAO,
					CALCULO_PRECO_AUTOMATICO,
					VALOR_MINIMO_COMPRAS,
					PERCENTUAL_RENTABILIDADE,
					PERC_RENTABILIDADE_ATACADO,
					PRECO_REVENDA,
					SCA_COD_GRUPO,
					SCA_COD_SUBGRUPO,
                    PER_REBATE)
					VALUES (
					:Marca,
					:Grupo,
					:Empresa,
					:Modelo,
					:ModeloConsumo,
					:Indice,
					:DesGrupo,
					:PctLucro,
					:IdentificacaoGrupo,
					:GrupoDaMontadora,
					:EdicaoInformada,
					:PrecoAutomatico,
					:CalcCustoReposicao,
					:MascaraClassificacao,
					:MascaraEdicao,
					:CalculoPrecoAutomatico,
					:ValorMinimoCompras,
					:PercentualRentabilidade,
					:PercRentabilidadeAtacado,
					:PrecoRevenda,
					:ScaCodGrupo,
					:ScaCodSubgrupo,
                    :percentualRebate)";

            DbContext.Execute(query, pecGrupos, transaction);
        }

        /// <summary>
        /// MARCA and GRUPO only pick the row and are never changed. Changing a group's key means
        /// inserting a new row instead.
        /// </summary>
        public void AlteraRegistroPecGrupo(PecGruposItensModel pecGrupos, IDbTransaction transaction = null)
        {
            var query = @"UPDATE PEC_GRUPO SET
                    EMPRESA = :Empresa,
                    MODELO = :Modelo,
                    MODELO_CONSUMO = :ModeloConsumo,
                    INDICE = :Indice,
                    DES_GRUPO = :DesGrupo,
                    PCT_LUCRO = :PctLucro,
                    IDENTIFICACAO_GRUPO = :IdentificacaoGrupo,
                    GRUPO_DA_MONTADORA = :GrupoDaMontadora,
                    EDICAO_INFORMADA = :EdicaoInformada,
                    PRECO_AUTOMATICO = :PrecoAutomatico,
                    CALC_CUSTO_REPOSICAO = :CalcCustoReposicao,
                    MASCARA_CLASSIFICACAO = :MascaraClassificacao,
                    MASCARA_EDICAO = :MascaraEdicao,
                    CALCULO_PRECO_AUTOMATICO = :CalculoPrecoAutomatico,
                    VALOR_MINIMO_COMPRAS = :ValorMinimoCompras,
                    PERCENTUAL_RENTABILIDADE = :PercentualRentabilidade,
                    PERC_RENTABILIDADE_ATACADO = :PercRentabilidadeAtacado,
                    PRECO_REVENDA = :PrecoRevenda,
                    SCA_COD_GRUPO = :ScaCodGrupo,
                    SCA_COD_SUBGRUPO = :ScaCodSubgrupo,
                    PER_REBATE = :percentualRebate
                    WHERE MARCA = :Marca AND GRUPO = :Grupo";

            // The number of rows affected is ignored, so a brand and group pair with no row
            // updates nothing and raises no error.
            DbContext.Execute(query, pecGrupos, transaction);
        }
    }
}
