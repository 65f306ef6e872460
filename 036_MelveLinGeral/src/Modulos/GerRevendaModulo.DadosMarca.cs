/*
 * Reads the GER_REVENDA table for single-unit parameters, brand data, CNPJs and lists of units,
 * mostly keyed by an empresa and revenda pair. Most methods bind values as named parameters, map
 * column aliases onto models through DbContext's Obter, ObterLista and scalar helpers, and can
 * join a caller's transaction. The selector methods build a query text, hand it to a SelRegistro
 * or SelRegistroListaFixa, and run it before returning it. Several lists depend on
 * FuncoesGerais.BuscaGrupo: a group of 0 sees every unit, while any other group is limited to
 * units linked to the user and menu in GER_USUARIO_MENU. Flag columns stored as 'S' are turned
 * into booleans.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Relatorios.Titulos;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.Model;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Utils;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;

using System.Data.SqlTypes;
using System.Linq;

namespace MelveLin.Geral.Modulos
{
    public partial class GerRevendaModulo : BaseModulo
    {
        /// <summary>
        /// Returns every revenda of one empresa with only its key and UF filled in, which is enough
        /// to map units to states; an empresa with no units gives an empty list.
        /// </summary>
        public List<GerRevendaCompleto> ObterListaGerRevendaParaMapeamento(
            int empresa, 
            IDbTransaction transaction = null)
        {
            string sql = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						UF Uf
					FROM Ger_revenda
						 WHERE EMPRESA = :empresa ";
            

            return DbContext.ObterLista<GerRevendaCompleto>(
                sql, 
                new { empresa }, 
                transaction);
        }

        /// <summary>
        /// Reads the CNPJ of each unit named in the filiais text.
        /// CNPUtils.GetSqlInClauseEmpresaRevenda turns that text into a WHERE fragment over EMPRESA
        /// and REVENDA plus a matching parameter object, and the two must be used together.
        /// </summary>
        public List<ObterCnpjModel> BuscaCNPJs(string filiais)
        {
            SqlEmpresaRevendaResult empresaRevendaFiliaisComIntervalo = CNPUtils.GetSqlInClauseEmpresaRevenda(filiais, "EMPRESA", "REVENDA");
            string query = $@"SELECT CNPJ Cnpj
                            FROM GER_REVENDA
                            WHERE {empresaRevendaFiliaisComIntervalo.Command}";
            // The parameter object comes from the same helper call as the command text, so its
            // names line up with the placeholders it wrote.
            return DbContext.ObterLista<ObterCnpjModel>(query, empresaRevendaFiliaisComIntervalo.Parameter);
        }

        /// <summary>
        /// Reads the inventory-related settings of one unit (invoice printing flags, note time,
        /// margin, PIS/COFINS rates, NF-e use) as a single model.
        /// </summary>
        public ParametrosInventarioModel ObterParametrosInventario(
            int empresa,
            int revenda,
            IDbTransaction transaction = null)
        {
            string sql = @"select 
	                        IMPRIME_NF_AJUSTE_INV ImprimeNfAjusteInv,
	                        IMPRIME_NFAJUSTE_SAIDA ImprimeNfajusteSaida,
	                        TEMPO_NOTA TempoNota,
	                        MARGEM_LUCRO MargemLucro,
	                        ESTPECAS_ST EstpecasSt,
	                        PCT_PIS PctPis,
	                        PCT_COFINS PctCofins,
	                        USA_NFE UsaNfe
                        from GER_REVENDA 
                            WHERE EMPRESA = :empresa 
                              AND REVENDA = :revenda ";
            

            return DbContext.Obter<ParametrosInventarioModel>(sql, new 
            { 
                empresa,
                revenda
            }, transaction);
        }

        /// <summary>
        /// Returns true only when PERMITE_ALTERAR_ENDERECO_NF holds exactly "S"; a null column, any
        /// other value or a missing unit give false.
        /// </summary>
        public bool PermiteAlterarEnderecoNF(int empresa, int revenda)
        {
            string sql = @"Select PERMITE_ALTERAR_ENDERECO_NF
                          from GER_REVENDA
                         where EMPRESA = :empresa
                           and REVENDA = :revenda";

            string permiteAlterarEnderecoNF = this.DbContext.ObterScalar<string>(sql, new
            {
                empresa,
                revenda
            });

            return permiteAlterarEnderecoNF == "S";
        }

        /// <summary>
        /// Validates the key and then reads the ISSQN retention, INSS, minimum IRRF and desonerated
        /// ICMS settings together with the unit's city and UF. Only zero is rejected, so negative
        /// codes reach the query.
        /// </summary>
        public ObterIndiceIrrfRevendaResponseModel ObterIndiceIRRFRevenda(
            int empresa,
            int revenda)
        {
            // Both checks raise BeltaroException with code 412 before any database access, empresa
            // first, so a call with both values at zero reports the missing empresa.
            if (empresa == 0)
                throw new BeltaroException("Nenhuma empresa informada!", null, 412);

            if (revenda == 0)
                throw new BeltaroException("Nenhuma revenda informada!", null, 412);

            string sql = @"SELECT CALCULAR_RETENCAO_ISSQN CalcularRetencaoIssqn
	                        ,ISSQN_MINIMO_RETENCAO IssqnMinimoRetencao
	                        ,PCT_INSS PctInss
	                        ,CIDADE Cidade
	                        ,UF Uf
	                        ,VERIFICA_MUNICIPIO VerificaMunicipio
	                        ,ARREDONDA_ISSQN ArredondaIssqn
	                        ,VAL_MINIMO_RETER_IRRF ValMinimoReterIrrf
	                        ,ICMSDESONERADO_NOVAFORMULA IcmsdesoneradoNovaformula
                        FROM GER_REVENDA
                        WHERE EMPRESA = :empresa
	                        AND REVENDA = :revenda";

            return DbContext.Obter<ObterIndiceIrrfRevendaResponseModel>(sql, new
            {
                empresa,
                revenda
            });
        }

        /// <summary>
        /// Reads the ISSQN rate of one unit. The filter object itself is the parameter source, so
        /// its Empresa and Revenda properties fill :Empresa and :Revenda.
        /// </summary>
        public ObterIssqnResponseModel ObterISSQN(
            GerRevendaBaseModel pFiltro)
        {
            // A null pFiltro fails here at the first property access, before the zero checks can
            // raise BeltaroException.
            if (pFiltro.Empresa == 0)
                throw new BeltaroException("Nenhuma empresa informada!", null, 412);

            if (pFiltro.Revenda == 0)
                throw new BeltaroException("Nenhuma revenda informada!", null, 412);

            string sql = @"SELECT PCT_ISSQN PctIssqn FROM GER_REVENDA
                              WHERE EMPRESA = :Empresa
                              AND REVENDA = :Revenda";

            return DbContext.Obter<ObterIssqnResponseModel>(sql, pFiltro);
        }

        /// <summary>
        /// Builds and runs a unit selector for one empresa, keyed by the numeric "Cod." column,
        /// with ";" between fields and "," between records. Values are written straight into the
        /// SQL text instead of being bound.
        /// </summary>
        public static SelRegistro SelRegistroRevenda(int empresa, int usuario, int menu, bool multiplaEscolha = false, int funcao = 0, string selecionados = "")
        {
            string commandText;
            // Group 0 lists every revenda of the empresa. Any other group sees only the units that
            // GER_USUARIO_MENU links to this user and menu.
            if (new FuncoesGerais().BuscaGrupo(usuario) == 0)
            {
                commandText =
                 $@"SELECT REVENDA, NOME_FANTASIA
                             FROM GER_REVENDA
                            WHERE EMPRESA = {empresa}
                         ORDER BY REVENDA";
            }
            else
            {
                commandText =
                 $@"SELECT GR.REVENDA, GR.NOME_FANTASIA
                             FROM GER_USUARIO_MENU GMU    
                       INNER JOIN GER_REVENDA GR ON (GR.EMPRESA = GMU.EMPRESA AND GR.REVENDA = GMU.REVENDA) 
                            WHERE GMU.USUARIO = {usuario}
                              AND GMU.MENU = {menu}
                              AND GR.EMPRESA = {empresa}
                         ORDER BY GR.EMPRESA, GR.REVENDA";
            }

            SelRegistro aux = new SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = "Cod.",
                fSeparadorCampo = ";",
                fSeparadorRegistro = ",",
                fCommandText = commandText,
                Colunas = new string[] { "Cod.", "Razão" },
                fIndice = 0,
                fMultiplaEscolha = multiplaEscolha,
                fSelecionados = selecionados,
                fFuncaoPermissao = funcao
            };
            // execute runs the query before the selector is returned, so callers receive it
            // already loaded.
            aux.execute();
            return aux;
        }
        /// <summary>
        /// Reports whether a CNPJ starting with cnpjRaiz is registered on more than one unit. All
        /// rows whose CNPJ starts with the root are loaded and compared pairwise on the full CNPJ.
        /// </summary>
        public bool ConsistirCnpjNaGerRevenda(string cnpjRaiz)
        {
            string condition = "LIKE :cnpjCondicao";
            string cnpj_condition = cnpjRaiz;
            // Appending % makes the LIKE a prefix match, so root 12345678 matches 12345678000190
            // and 12345678000270.
            cnpj_condition += "%";
            string SQLCount = @"select GR.EMPRESA as Empresa, GR.REVENDA as Revenda, GR.CNPJ as Cnpj
                                  from GER_REVENDA GR
                                 where GR.CNPJ " + condition;

            List<CodEmpresaRevendaCnpjModel> dados = DbContext.ObterLista<CodEmpresaRevendaCnpjModel>(
                SQLCount, 
                new { cnpjCondicao = cnpj_condition });

            // Zero or one matching row can't form a duplicate, so the pair loop is skipped.
            if (dados is null || dados.Count <= 1)
                return false;

            foreach (var row in dados)
            {
                foreach (var row2 in dados)
                {
                    // A row compared with itself never matches, because the pair must differ in
                    // revenda inside the same empresa, or differ in empresa. Example: rows (1,1,X)
                    // and (1,2,X) match on the first clause; rows (1,1,X) and (2,1,X) match on the
                    // second. Two rows with the same CNPJ and the same empresa and revenda do not
                    // count.
                    if ((row.Cnpj.Equals(row2.Cnpj) && row.Empresa == row2.Empresa && row.Revenda != row2.Revenda) ||
                        (row.Cnpj.Equals(row2.Cnpj) && row.Empresa != row2.Empresa))
                    {
                        return true;
                    }
                }
            }
            return false;
        }


        /// <summary>
        /// Reads the report lock settings of one unit: the allowed number of days and the start and
        /// end of the lock window.
        /// </summary>
        public RelTitulosConfiguracaoBloqueio ConsultaBloqueioRelatorio(int empresa, int revenda)
        {
            string commandText = @"SELECT
	                            gr.QTDE_DIAS_PERMITIDOS as QtdeDiasPermitidos,
	                            gr.HORARIO_BLOQUEIO_INI as HorarioBloqueioInicio,
	                            gr.HORARIO_BLOQUEIO_FIM as HorarioBloqueioFim
                             FROM GER_REVENDA gr 
                            WHERE gr.EMPRESA = :empresa
	                          AND gr.REVENDA = :revenda ";

            return DbContext.Obter<RelTitulosConfiguracaoBloqueio>(commandText, new { empresa, revenda });
        }
        /// <summary>
        /// Builds a multiple-choice selector over a fixed list of nine origin codes, 0 to 8, with
        /// their descriptions. Each row is selected from GER_REVENDA with REVENDA = 1, so the list
        /// has rows only when such a unit exists.
        /// </summary>
        public static SelRegistro RetornaCstRennotiaParametros(string selecionados)
        {
                        // UNION removes duplicate rows, so every code appears once even when
                        // several empresas have a revenda 1.
                        string sql = @"SELECT 0 CST, 'Nacional - Exceto as indicadas nos códigos 3, 4, 5 e 8' DESCRICAO FROM GER_REVENDA WHERE REVENDA = 1
                            UNION
                            SELECT 1 CST, 'Estrangeira - Importação indireta exceto a indicada no código 6' DESCRICAO FROM GER_REVENDA WHERE REVENDA = 1
                            UNION
                            SELECT 2 CST, 'Estrangeira - Adquirida no mercado interno, exceto a indicada no código 7' DESCRICAO FROM GER_REVENDA WHERE REVENDA = 1
                            UNION
                            SELECT 3 CST, 'Nacional - Mercadoria ou bem com conteúdo de importação superior a 40% e inferior ou igual a 70%' DESCRICAO FROM GER_REVENDA WHERE REVENDA = 1
                            UNION
                            SELECT 4 CST, 'Nacional - Cuja produção tenha sido feita em conformidade com os processos produtivos...' DESCRICAO FROM GER_REVENDA WHERE REVENDA = 1
                            UNION
                            SELECT 5 CST, 'Nacional - Mercadoria ou bem com conteúdo de importação inferior ou igual a 40%' DESCRICAO FROM GER_REVENDA WHERE REVENDA = 1
                            UNION
                            SELECT 6 CST, 'Estrangeira - Importação direta, sem similar nacional, constante em lista da CAMEX' DESCRICAO FROM GER_REVENDA WHERE REVENDA = 1
                            UNION
                            SELECT 7 CST, 'Estrangeira - Adquirida no mercado interno, sem similar nacional, constante em lista da CAMEX' DESCRICAO FROM GER_REVENDA WHERE REVENDA = 1
                            UNION
                            SELECT 8 CST, 'Nacional - Mercadoria ou bem com conteúdo de importação superior a 70%' DESCRICAO FROM GER_REVENDA WHERE REVENDA = 1";
            
            SelRegistro aux = new SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = "CST",
                fSeparadorCampo = ";",
                fSeparadorRegistro = ",",
                fCommandText = sql,
                Colunas = new string[] { "CST", "Descrição" },
                fIndice = 0,
                fMultiplaEscolha = true,
                fSelecionados = selecionados
            };

            aux.execute();
            return aux;
        }
        /// <summary>
        /// Returns true only when NAO_USA_CONTABILIDADE is exactly "S"; null, other values or a
        /// missing unit give false.
        /// </summary>
        public bool NaoUsaContabilidade(int empresa, int revenda)
        {
            string sql = @" select 
                                GR.NAO_USA_CONTABILIDADE
                              from GER_REVENDA GR
                             where GR.EMPRESA = :Empresa 
                               and GR.REVENDA = :Revenda ";

            return this.DbContext.ExecuteScalar<string>(sql, new
            {
                Empresa = empresa,
                Revenda = revenda
            }) == "S";
        }

        /// <summary>
        /// Reads one column, chosen by name at run time, from a single unit and converts it to T.
        /// The column name is placed directly into the SQL text, so it must be a valid GER_REVENDA
        /// column such as the constants in Campos.
        /// </summary>
        public T ObterValorCampo<T>(
            int empresa,
            int revenda,
            string campo,
            IDbTransaction transaction = null)
        {
            string sql = $@"select {campo}
                           from GER_REVENDA
                          where Empresa = :empresa
                            and Revenda = :revenda";

            return DbContext.ExecuteScalar<T>(
                sql,
                new
                {
                    empresa,
                    revenda
                },
                transaction);
        }

        /// <summary>
        /// GER_REVENDA column names for ObterValorCampo.
        /// </summary>
        public static class Campos
        {
            public const string USAR_PER_ACRESCIMO_PARTILHA = "USAR_PER_ACRESCIMO_PARTILHA";
        }

        /// <summary>
        /// Reads the brand name of a unit by joining its MARCA code to GER_MARCA. A unit whose code
        /// has no GER_MARCA row yields no row.
        /// </summary>
        public string ObterNomeMarca(
            int empresa,
            int revenda,
            IDbTransaction transaction = null)
            => DbContext.ObterScalar<string>(
                @"SELECT NOME_MARCA 
                    FROM GER_REVENDA R INNER JOIN GER_MARCA M ON R.MARCA = M.MARCA 
                   WHERE R.EMPRESA = :empresa 
                     AND R.REVENDA = :revenda",
                new
                {
                    empresa,
                    revenda
                },
                transaction);
       
        /// <summary>
        /// Reads one brand code for an empresa. The query is built by CNPUtilsInfra.MontaSQLTop,
        /// which is told whether the connection is Oracle, and ordering by REVENDA is appended, so
        /// the value is taken from rows sorted by revenda.
        /// </summary>
        public string ObterMarca(
            int empresa,
            IDbTransaction transaction = null)
            => DbContext.ObterScalar<string>(CNPUtilsInfra.MontaSQLTop("MARCA FROM GER_REVENDA WHERE EMPRESA= :empresa",DbContext.IsOracle(), false) + " order by REVENDA",
                new
                {
                    empresa
                },
                transaction);
       
        /// <summary>
        /// Lists the brand codes found across all units, each code once because of DISTINCT.
        /// </summary>
        public List<string> ObterMarca(IDbTransaction transaction = null)
            => DbContext.ObterListaScalar<string>("Select Distinct(MARCA) From GER_REVENDA",
                null,
                transaction,
                true);

        /// <summary>
        /// Reads the brand code of one specific unit.
        /// </summary>
        public string ObterMarca(
            int empresa,
            int revenda,
            IDbTransaction transaction = null)
            => DbContext.ObterScalar<string>("SELECT MARCA FROM GER_REVENDA WHERE EMPRESA= :empresa AND REVENDA = :revenda",
                new
                {
                    empresa,
                    revenda
                },
                transaction);


        /// <summary>
        /// Reads the brand code and brand type of one unit into a single model.
        /// </summary>
        public GerRevendaDadosMarcaModel ObterDadosMarca(int pEmpresa,
                                                         int pRevenda,
                                                         IDbTransaction transaction = null)
        {
            string SQL =
                @"Select MARCA Marca, TIPO_MARCA TipoMarca From GER_REVENDA Where EMPRESA = :Empresa and REVENDA = :Revenda";

            var dispParams = new
            {
                Empresa = pEmpresa,
                Revenda = pRevenda,
            };
            return DbContext.Obter<GerRevendaDadosMarcaModel>(SQL, dispParams, transaction);
        }

        /// <summary>
        /// Reads the key, brand code and brand type of every unit, with no filter.
        /// </summary>
        public List<GerRevendaDadosMarcaModel> ObterDadosMarca(IDbTransaction transaction = null)
        {
            string SQL =
                @"Select   EMPRESA Empresa,
                                            REVENDA Revenda,
                                            MARCA Marca, 
                                            TIPO_MARCA TipoMarca 
                                   From GER_REVENDA";
            return DbContext.ObterLista<GerRevendaDadosMarcaModel>(SQL,
                null,
                transaction);
        }


        /// <summary>
        /// Lists the units of a brand, chosen by one of three queries. An empty or null pMarca is
        /// rejected with code 412 before any query is built.
        /// </summary>
        public List<RevendaBaseModel> BuscaRevendaMarcaUsuario(int pMenu, int pUsuario, string pMarca, string pSelecao = "")
        {
            if (string.IsNullOrEmpty(pMarca))
                throw new BeltaroException("Informe uma márca válida.", "", null, 412);

            string sqlTexto = "";
            // With selection "N", pMarca is expanded by CNPUtils.AjustaInSelect into an IN
            // condition on MARCA, so several brands can be passed at once, and the user is not
            // checked.
            if (pSelecao == "N")
                sqlTexto = @"SELECT EMPRESA,
                                     REVENDA,
                                     NOME_FANTASIA
                                FROM GER_REVENDA
                               WHERE " + CNPUtils.AjustaInSelect("MARCA", pMarca, "in", 995, true) + @"
                            ORDER BY EMPRESA, REVENDA";
            else if (pUsuario == 0 || new FuncoesGerais().BuscaGrupo(pUsuario) == 0)
                sqlTexto = @"SELECT EMPRESA,
                                     REVENDA,
                                     NOME_FANTASIA
                                FROM GER_REVENDA
                               WHERE MARCA = :pMarca
                            ORDER BY EMPRESA, REVENDA";
            else
                sqlTexto = @"SELECT GR.EMPRESA,
                                     GR.REVENDA,
                                     GR.NOME_FANTASIA
                                FROM GER_USUARIO_MENU GMU
                          INNER JOIN GER_REVENDA GR ON (GR.EMPRESA     = GMU.EMPRESA
                                                        AND GR.REVENDA = GMU.REVENDA
                                                        AND GR.MARCA   = :pMarca)
                               WHERE GMU.USUARIO = :pUsuario
                                 AND GMU.MENU    = :pMenu
                            ORDER BY GR.EMPRESA, GR.REVENDA";

            // One parameter object serves all three queries. Values a query does not reference,
            // such as pUsuario and pMenu in the first two, are simply left unused.
            return DbContext.ObterLista<RevendaBaseModel>(sqlTexto,
                new { pMarca, pUsuario, pMenu },
                null,
                true);
        }

        /// <summary>
        /// Builds and runs a multiple-choice selector listing the units of the filter's empresa,
        /// ordered by trade name and keyed by the numeric Revenda column. The empresa is written
        /// straight into the SQL text.
        /// </summary>
        public SelRegistro SelRegistroRelCigRevenda(SelRegistroRelCigRevendaRequestModel pFiltro, int Usuario, bool MultiplaEscolha = true)
        {
            string commandText =
            $@"SELECT REVENDA, RAZAO_SOCIAL, NOME_FANTASIA
                                          FROM GER_REVENDA
                                            WHERE EMPRESA= {pFiltro.Empresa}
                                          ORDER BY NOME_FANTASIA";
            

            SelRegistro aux = new SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = "Revenda",
                fCaption = "Seleção de Revendas",
                fSeparadorCampo = ";",
                fSeparadorRegistro = ",",
                fCommandText = commandText,
                Colunas = new string[] { "Revenda", "Razão Social", "Nome Fantasia" },
                fIndice = 0,
                fMultiplaEscolha = MultiplaEscolha,
                fSelecionados = pFiltro.Selecionados
            };
            aux.execute();
            return aux;
        }

        /// <summary>
        /// Reads the service-order closing parameters of one unit. The unit's CLIENTE is joined to
        /// FAT_CLIENTE and that client's delivery CEP to FAT_CEP to get the municipality code, so
        /// if either row is missing the query yields no row.
        /// </summary>
        public ConsultaParametrosFechamentoOsModel ConsultaParametrosFechamentoOs(int empresa, int revenda)
        {
            string SQL = @"select 
			                BASE_ISSQN_BRUTA BaseIssqnBruta, 
			                FCP.COD_MUNICIPIO CodMunicipio,  
			                GER.PCC_EMNOME_CLIENTE PccEmnomeCliente, 
			                GER.EXIGE_REFER_CST_PIS_COFINS ExigeReferCstCofins, 
			                BLOQ_CLIENTE_OUTROS BloqClienteOutros, 
			                GER.VAL_MINIMO_RETER_IRRF ValMinimoReterIrrf, 
			                GER.TRIBUTA_PCC_VALOR_VENDA TributaPccValorVenda, 
			                GER.USAR_PER_ACRESCIMO_PARTILHA UsarPerAcrescimoPartilha, 
			                GER.IMPEDENFSE_NOME_REVENDA ImpedenfseNomeRevenda, 
			                GER.COMO_CALCULAR_ICMS_COMO_DESC ComoCalcularIcmsComoDesc, 
			                PCC_REGIME_CAIXA RegimeCaixa, 
			                GER.RETER_PISCOFINS_ST_MONO_OP ReterPiscofinsStMonoOp, 
			                GER.CONDICAO_ADIANTAMENTO_PAYHUB CondicaoAdiantamentoPayhub, 
			                GER.ORIGEM_ADIANTAMENTO_PAYHUB OrigemAdiantamentoPayhub, 
			                GER.BANCO_ADIANTAMENTO_PAYHUB BancoAdiantamentoPayhub, 
			                GER.ICMSDESONERADO_NOVAFORMULA IcmsdesoneradoNovaformula, 
			                GER.NAODESCONTAR_ICMSDESONERADO NaodescontarIcmsdesonerado   
                       from  GER_REVENDA GER , FAT_CLIENTE FC, FAT_CEP FCP   
                       where GER.EMPRESA = :empresa
                         and GER.REVENDA = :revenda
                         and FC.CLIENTE = GER.CLIENTE   and FCP.CEP = FC.CEP_ENTREGA ";

            return DbContext.Obter<ConsultaParametrosFechamentoOsModel>(SQL, new
            {
                empresa,
                revenda
            });
        }

        /// <summary>
        /// Delegates to FuncoesGerais.PermissaoFuncao with the fixed function code 987 for this
        /// user.
        /// </summary>
        public bool PermissaoTransferencia(int usuario)
        {
            return new FuncoesGerais().PermissaoFuncao(usuario, 987);
        }

        /// <summary>
        /// Returns true only when the query yields 'S'. That takes a unit with
        /// USA_INTEGRACAO_FINAN_ITAU = 'S', a positive CPFCNPJ_AUTORIZADO_CREDLINE and a non-null
        /// WS_CAPTURA_LEADS_ITAU; if any condition fails, no row is returned and the result is
        /// false.
        /// </summary>
        public bool RetornaCasoValidacoes(int empresa, int revenda, IDbTransaction transaction = null)
        {
            return DbContext.Obter<string>(@"SELECT 'S'
                                                 from GER_REVENDA
                                                where EMPRESA = :empresa
                                                  and REVENDA = :revenda
                                                  and USA_INTEGRACAO_FINAN_ITAU = 'S'
                                                  and CPFCNPJ_AUTORIZADO_CREDLINE > 0
                                                  and WS_CAPTURA_LEADS_ITAU is not null",
       new
       {
           empresa,
           revenda
       },
       transaction) == "S";
        }

        /// <summary>
        /// Lists units as numbered entries with a label such as "[1.2] RAZAO", filtered to one
        /// empresa when empresa is positive and covering every unit otherwise.
        /// </summary>
        public List<EmpresaRevendaRazaoModel> ListaEmpresaRevendaRazao(int empresa)
        {
            // The Empresa parameter is always passed, but it is referenced only when this filter
            // is included.
            string where = empresa > 0 ? $" WHERE EMPRESA = :Empresa " : "";
            // SQL Server numbers the rows with ROW_NUMBER and builds the label with a
            // multi-argument CONCAT. Oracle's CONCAT takes two arguments, so it is nested, and
            // ROWNUM is read from an already ordered subquery so that Posicao follows the EMPRESA,
            // REVENDA order.
            string sqlTexto = DbContext.IsSqlServer() ?
                $@" SELECT 
                        ROW_NUMBER() OVER(ORDER BY EMPRESA) Posicao,
	                    EMPRESA Empresa, 
	                    REVENDA Revenda, 
	                    CONCAT('[',EMPRESA,'.',REVENDA,'] ',RAZAO_SOCIAL) Descricao
                    FROM GER_REVENDA
                    {where}
                    ORDER BY EMPRESA, REVENDA " : $@" SELECT ROWNUM Posicao,
                            EMPRESA Empresa,
                            REVENDA Revenda,
                            CONCAT(CONCAT(CONCAT(CONCAT(CONCAT('[',EMPRESA),'.'),REVENDA),'] '),RAZAO_SOCIAL) Descricao
                    FROM (SELECT EMPRESA,
                                    REVENDA,
                                    RAZAO_SOCIAL
                            FROM GER_REVENDA
                            {where}
                            ORDER BY EMPRESA, REVENDA) ListaEmpresa ";

            return DbContext.ObterLista<EmpresaRevendaRazaoModel>(sqlTexto, new {Empresa = empresa});
        }

        /// <summary>
        /// Reads one column, named at run time and uppercased, from a single unit and converts it
        /// to T. The name is inserted into the SQL text unquoted, so it must be a real GER_REVENDA
        /// column.
        /// </summary>
        public T ObterCampo<T>(
            int empresa,
            int revenda,
            string field,
            IDbTransaction transaction = null)
        {
            string sql = $@"   SELECT
                                        {field.ToUpper()}
                                    FROM
                                        GER_REVENDA
                                    WHERE
                                        EMPRESA = :Empresa
                                        AND REVENDA = :Revenda";

            return DbContext.ObterScalar<T>(sql, new { Empresa = empresa, Revenda = revenda }, transaction);
        }

        /// <summary>
        /// Lists units for the default salesperson selection. Menu 0 or group 0 sees every unit.
        /// Otherwise the user needs a GER_USUARIO_MENU link for the menu and a GER_USUARIO_REVENDA
        /// row with VISUALIZAR_VENDEDORES = 'S' for the same unit.
        /// </summary>
        public List<RevendaBaseModel> BuscaEmpresaRevendaUsuarioVendedorPadrao(int pMenu, int pUsuario)
        {
            string sqlTexto;

            // When pMenu is 0 the || short-circuits, so BuscaGrupo is not called.
            if (pMenu == 0 || new FuncoesGerais().BuscaGrupo(pUsuario) == 0)
                sqlTexto = @"   SELECT
	                                EMPRESA Empresa,
	                                REVENDA Revenda,
	                                NOME_FANTASIA NomeFantasia
                                FROM
	                                GER_REVENDA
                                ORDER BY
	                                EMPRESA,
	                                REVENDA";
            else
                sqlTexto = @"  SELECT
	                                GR.EMPRESA Empresa,
	                                GR.REVENDA Revenda,
	                                GR.NOME_FANTASIA NomeFantasia
                                FROM
	                                GER_USUARIO_MENU GMU
                                INNER JOIN GER_REVENDA GR ON
	                                (GR.EMPRESA = GMU.EMPRESA AND GR.REVENDA = GMU.REVENDA)
                                WHERE
	                                GMU.USUARIO = :Usuario
	                                AND GMU.MENU = :Menu
	                                AND EXISTS (
	                                SELECT
		                                REVENDA
	                                FROM
		                                GER_USUARIO_REVENDA
	                                WHERE
		                                EMPRESA = GR.EMPRESA
		                                AND REVENDA = GR.REVENDA
		                                AND USUARIO = :Usuario
		                                AND VISUALIZAR_VENDEDORES = 'S'
		                                )
                                ORDER BY
	                                GR.EMPRESA,
	                                GR.REVENDA";
            return DbContext.ObterLista<RevendaBaseModel>(sqlTexto, new {Usuario = pUsuario,Menu = pMenu}, null,true);
        }

        /// <summary>
        /// Builds a fixed-list selector of units for choosing salespeople. Its composite key
        /// "Emp.;Rev." has fields joined by "." and records by ",", and it is filled from one of
        /// two lists depending on the user's VISUALIZAR_VENDEDORES flag for the filter's unit.
        /// </summary>
        public SelRegistroListaFixa<RevendaBaseModel> SelRegistroEmpresaRevendaUsuarioVendedor(GerRevendaSelRegistroEmpresaRevendaUsuarioVendedorModel pFiltro, int pMenu)
        {
            SelRegistroListaFixa<RevendaBaseModel> SelRegistro = new SelRegistroListaFixa<RevendaBaseModel>
            {
                fIndice = 0,
                fChaveTipoString = false,
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCaption = "Seleção de Empresa/Revenda",
                fCampoChave = "Emp.;Rev.",
                Colunas = new string[] { "Emp.", "Rev.", "Razão Social" },
                fMultiplaEscolha = pFiltro.MultiplaEscolha,
                fSelecionados = pFiltro.Selecionados
            };

            // The char? read from GER_USUARIO_REVENDA widens to int?, so a null column stays null
            // and never equals 83. In that case, and for any other value, the list comes from
            // UsuariosModulo's query instead.
            int? visualizaVendedores = new GerUsuarioRevendaModulo().ObterCampo<char?>(pFiltro.Empresa, pFiltro.Revenda, pFiltro.Usuario, "VISUALIZAR_VENDEDORES");
            List<RevendaBaseModel> dados = visualizaVendedores == 83
                ? BuscaEmpresaRevendaUsuarioVendedorPadrao(pMenu, pFiltro.Usuario)
                : DbContext.ObterLista<RevendaBaseModel>(new UsuariosModulo().BuscaEmpresaRevendaUsuario(pMenu, pFiltro.Usuario, 1));

            // Names of the RevendaBaseModel properties to show, in the same order as the three
            // captions in Colunas.
            List<string> listaCamposMostrados = new List<string>()
            {
                "Empresa",
                "Revenda",
                "NomeFantasia",
            };

            // The selector is passed both as the instance and as an argument, together with the
            // chosen rows and the property names to display.
            return SelRegistro.SelRegistroDadosMocados(dados, listaCamposMostrados, SelRegistro);
        }

    }
}
