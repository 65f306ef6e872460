/*
 * Reads and maintains the GER_ESTADO table of states and lists the GER_NFE_WEBSERVICE entries
 * through two data paths. Typed lists and single rows come from the injected DbContext, while
 * DataSet results and the DIFAL flag lookup go through the shared Conexao instance.
 * SQL_FROM_GERESTADO is the common select, and its aliases match GerEstadoModel, so reads, inserts
 * and updates all map through the same property names. Every write is followed by
 * GravaLogAlteracao, and the update and delete paths read the current row first so the log gets
 * the values as they were before the change. SelRegistro builders configure and execute selection
 * grids over state code and name.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace MelveLin.Geral.Modulos
{
    public class GerEstadoModulo : BaseModulo
    {
        /// <summary>
        /// Holds the DataSet last returned by GetEstados or GetListaWebServices; it is null until
        /// one of them runs and each call overwrites it.
        /// </summary>
        public DataSet dataSet { get; private set; }
        /// <summary>
        /// Chains to the injecting constructor with a null context, leaving its handling to
        /// BaseModulo.
        /// </summary>
        public GerEstadoModulo() :this(null)
        {

        }

        /// <summary>
        /// Helper instance used here only to write the change log after insert, update and delete.
        /// </summary>
        private readonly FuncoesGerais _funcoesGerais = new FuncoesGerais();

        public GerEstadoModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        #region PrivateConst
        #region SQL
        /// <summary>
        /// Each column is aliased to a GerEstadoModel property name, which is what lets ObterLista
        /// and Obter fill the model; callers append their own WHERE or ORDER BY, so the text ends
        /// in a space.
        /// </summary>
        private const string SQL_FROM_GERESTADO = @"select GE.UF as UF,
                                                   GE.NOME as Nome,
                                                   GE.COD_UF as CodUF,
                                                   GE.WS_UF as WSUF,
                                                   GE.PCT_ICMS_ESTADUAL as PctICMSEstadual,
                                                   GE.PCT_ICMS_ITEM_NACIONAL as PctICMSItemNacional,
                                                   GE.PCT_ICMS_ITEM_IMPORTADA as PctICMSItemImportada,
                                                   GE.CNPJ_SEFAZ as CNPJSefaz,
                                                   GE.ORGAO_RECEPCAO_EVENTO_NFE as OrgaoRecepcaoEventoNFE,
                                                   GE.ICMSST_PELA_DIFAL as ICMSSTPelaDIFAL,
                                                   GE.SITE_SINTEGRA as SiteIntegra,
                                                   GE.FORNEC_TIT_ICMSST_NAO_DECLAR as FornecTitICMSSTNaoDeclar,
                                                   GE.COD_CSRT as CodCSRT,
                                                   GE.ID_CSRT as IDCRST,
                                                   GE.FORMA_CALC_IMPOSTOS_NT2015_03 as FormaCacImpostosNT201503,
                                                   GE.USA_MEDIA_MOVEL_PONDERADA as UsaMediaMovelPonderada,
                                                   GE.FCP_PARTILHA_NT2021_04 as PartilhaNT,
                                                   GE.PERMITIR_NF_REF_CHAVE as PermitirNFREFChave,
                                                   GE.REGIME_REG1601 as RegimeReg1601,
                                                   GE.FCP_COMPOE_ICMSST_DIFAL as CompoePercentualFCP,
                                                   GE.ICMSST_DIFAL_VEI_NOVO as IcmsStDifalVeiNovo
                                              from GER_ESTADO GE ";
        #endregion
        #endregion


        /// <summary>
        /// Returns only code and name, sorted by UF, for filling combo boxes.
        /// </summary>
        public List<ComboGerEstado> ComboGerEstado()
        {
            const string sql = @"select UF, 
                                        NOME as Nome
                                 from GER_ESTADO
                                 order by UF";
            return DbContext.ObterLista<ComboGerEstado>(sql, new { });
        }

        /// <summary>
        /// Builds a selection grid over UF and name; selecionados carries the keys already chosen,
        /// and multipla decides whether more than one row may be picked.
        /// </summary>
        public SelRegistro SelRegistroGerEstado(string selecionados = "", bool multipla = true)
        {
            SelRegistro pSelReg = new SelRegistro
            {

                fChaveTipoString = false,
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",

                fMultiplaEscolha = multipla,
                fCampoChave = "Código", //Seleciona os campos
                fCampoDescricao = "Descrição", //'Seleciona os campos

                Colunas = new string[] { "Código", "Descrição" }, //seleciona as colunas//
                fCommandText = @" select UF, 
                                          NOME as Nome
                                      from GER_ESTADO
                                     order by UF",
                fSelecionados = selecionados
            };

            // Runs the configured command, so the object is returned already executed with every
            // setting applied.
            pSelReg.execute();

            return pSelReg;
        }

        public List<GerEstadoModel> GetGerEstado()
        {
            try
            {
                return DbContext.ObterLista<GerEstadoModel>($"{SQL_FROM_GERESTADO} ORDER BY GE.UF", new { });
            }
            catch (Exception e)
            {
                // Any load failure is rethrown as a plain Exception that keeps only the original
                // message text, prefixed with a failure note.
                throw new Exception("Falha ao carregar Estados. " + e.Message);
            }
        }

        public GerEstadoModel RetornaEstadoUF(string uf)
        {
            // Looks up the single row for the given UF through a bound parameter.
            return DbContext.Obter<GerEstadoModel>($"{SQL_FROM_GERESTADO} WHERE UF = :uf ", new { uf });
        }

        /// <summary>
        /// Static, so it goes through the Conexao singleton rather than the module's DbContext.
        /// </summary>
        public static bool EstadoRetornaIcmsPelaDifal(string estado)
        {
            string strsql = @"SELECT ICMSST_PELA_DIFAL FROM GER_ESTADO WHERE UF = '" + estado?.Replace("'", "''") + "' ";

            // A null result, whether from a missing row or a null column, becomes 'N' through
            // GetValueOrDefault, so only a stored 'S' gives true; 'N', null or an unknown UF all
            // return false.
            char? ret = Conexao.GetInstance().GetScalar<char?>(strsql, typeof(char));
            if (ret.GetValueOrDefault('N') == 'S')
                return true;

            return false;
        }

        /// <summary>
        /// Retorna a lista do cadastro de estados.
        /// </summary>
        /// <returns>DataSet</returns>
        public DataSet GetEstados(string parametro = "*")
        {
            // parametro is placed verbatim as the select list, so the default "*" returns every
            // column and a value like "UF, NOME" returns just those two.
            string strsql = @"select " + parametro + " from GER_ESTADO order by UF";
            return dataSet = Conexao.GetInstance().GetData(strsql, null, false);
        }

        public List<ListaWebServices> GetListaEstadosWeb()
        {
            // Same source as GetListaWebServices, but returned as a typed list with WS_UF aliased
            // to the WSUF property.
            const string strsql = "select WS_UF as WSUF , DESCRICAO as Descricao from GER_NFE_WEBSERVICE";

            return DbContext.ObterLista<ListaWebServices>(strsql, new { });
        }

        /// <summary>
        /// Retorna a lista de webservice do cadastro de estados.
        /// </summary>
        /// <returns>DataSet</returns>
        public DataSet GetListaWebServices()
        {
            string strsql = @"select WS_UF, DESCRICAO from GER_NFE_WEBSERVICE";
            return dataSet = Conexao.GetInstance().GetData(strsql, null, false);
        }

        /// <summary>
        /// Inseri um Estado no banco de dados.
        /// </summary>
        public void PostEstados(GerEstadoModel model)
        {
            const string strSql = @"insert into GER_ESTADO 
                        (UF, 
                        NOME, 
                        WS_UF, 
                        COD_UF, 
                        PCT_ICMS_ESTADUAL, 
                        PCT_ICMS_ITEM_NACIONAL, 
                        PCT_ICMS_ITEM_IMPORTADA, 
                        CNPJ_SEFAZ,
                        ORGAO_RECEPCAO_EVENTO_NFE, 
                        ICMSST_PELA_DIFAL, 
                        SITE_SINTEGRA, 
                        FORNEC_TIT_ICMSST_NAO_DECLAR, 
                        COD_CSRT, 
                        ID_CSRT,
                        FORMA_CALC_IMPOSTOS_NT2015_03,
                        USA_MEDIA_MOVEL_PONDERADA,
                        FCP_PARTILHA_NT2021_04,
                        PERMITIR_NF_REF_CHAVE,
                        REGIME_REG1601,
                        FCP_COMPOE_ICMSST_DIFAL,
                        ICMSST_DIFAL_VEI_NOVO) values
                        (:UF,
                         :Nome,
                         :CodUF,
                         :WSUF,
                         :PctICMSEstadual,
                         :PctICMSItemNacional,
                         :PctICMSItemImportada,
                         :CNPJSefaz,
                         :OrgaoRecepcaoEventoNFE,
                         :ICMSSTPelaDIFAL,
                         :SiteIntegra,
                         :FornecTitICMSSTNaoDeclar,
                         :CodCSRT,
                         :IDCRST,
                         :FormaCacImpostosNT201503,
                         :UsaMediaMovelPonderada,
                         :PartilhaNT,
                         :PermitirNFREFChave,
                         :RegimeReg1601,
                         :CompoePercentualFCP,
                         :IcmsStDifalVeiNovo)";

            // The model itself supplies the named parameters, so every :Name must match a
            // GerEstadoModel property.
            DbContext.Execute(strSql, model);

            // Logs the insert under operation code "I", keyed by the new UF, with the model passed
            // as both the old and the new values.
            _funcoesGerais.GravaLogAlteracao(1, 1, "I", "GER_ESTADO", model.UF, model, model, null);
        }

        /// <summary>
        /// Atualiza um Estado no banco de dados.
        /// </summary>
        public void PutEstados(GerEstadoModel model, string ufOriginal)
        {
            // Loaded before the update so the log can record the row as it was; it is looked up by
            // ufOriginal because the update may change UF itself.
            GerEstadoModel modelOriginal = DbContext.Obter<GerEstadoModel>($"{SQL_FROM_GERESTADO} where UF = :ufOriginal", new { ufOriginal });

            // The WHERE uses ufOriginal, not model.UF, so a record can be given a new UF while
            // still being found by its old one.
            var strSql =
                @"UPDATE GER_ESTADO set 
                            UF = :UF,
                            NOME = :Nome,
                            COD_UF = :CodUF,
                            WS_UF = :WSUF,
                            PCT_ICMS_ESTADUAL = :PctICMSEstadual,
                            PCT_ICMS_ITEM_NACIONAL = :PctICMSItemNacional,
                            PCT_ICMS_ITEM_IMPORTADA = :PctICMSItemImportada,
                            CNPJ_SEFAZ = :CNPJSefaz,
                            ORGAO_RECEPCAO_EVENTO_NFE = :OrgaoRecepcaoEventoNFE,
                            ICMSST_PELA_DIFAL = :ICMSSTPelaDIFAL,
                            SITE_SINTEGRA = :SiteIntegra,
                            FORNEC_TIT_ICMSST_NAO_DECLAR = :FornecTitICMSSTNaoDeclar,
                            COD_CSRT = :CodCSRT,
                            ID_CSRT = :IDCRST,
                            FORMA_CALC_IMPOSTOS_NT2015_03 = :FormaCacImpostosNT201503,
                            USA_MEDIA_MOVEL_PONDERADA = :UsaMediaMovelPonderada,
                            FCP_PARTILHA_NT2021_04 = :PartilhaNT,
                            PERMITIR_NF_REF_CHAVE = :PermitirNFREFChave,
                            REGIME_REG1601 = :RegimeReg1601,
                            FCP_COMPOE_ICMSST_DIFAL = :CompoePercentualFCP,
                            ICMSST_DIFAL_VEI_NOVO = :IcmsStDifalVeiNovo
                        WHERE UF = '" + ufOriginal?.Replace("'", "''") + "'";

            DbContext.Execute(strSql, model);

            // Logs under "A", keyed by the new UF, with the pre-update row as the old value.
            _funcoesGerais.GravaLogAlteracao(1, 1, "A", "GER_ESTADO", model.UF, modelOriginal, model, null);
        }

        /// <summary>
        /// Exclui um Estado no banco de dados.
        /// </summary>
        public void DeleteEstados(string uf)
        {
            // Read before deleting, because afterwards the row no longer exists to record in the
            // log.
            GerEstadoModel modelOriginal = DbContext.Obter<GerEstadoModel>($"{SQL_FROM_GERESTADO} where UF = :uf", new { uf });

            const string strSql = "DELETE FROM GER_ESTADO WHERE UF = :uf";

            DbContext.Execute(strSql, new { uf });

            // Logged under "E" with the removed row passed as both the old and the new values.
            _funcoesGerais.GravaLogAlteracao(1, 1, "E", "GER_ESTADO", uf, modelOriginal, modelOriginal, null);
        }

        #region Mobile
        /// <summary>
        /// Mobile selection grid over UF and name with ';' between fields; pFiltro must be non-null
        /// because its Selecionados is read after the initializer.
        /// </summary>
        public SelRegistro SelRegistroEstado(SelRegistroEstadoModel pFiltro, bool multiplaEscolha = false)
        {
            SelRegistro selRegistro = new SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = "Cód.",
                fCampoDescricao = "Descrição",
                fSeparadorCampo = ";",
                fSeparadorRegistro = ",",
                fCommandText = "SELECT UF, NOME FROM GER_ESTADO  ",
                Colunas = new string[] { "Cód.", "Descrição" },
                fIndice = 0,
                fMultiplaEscolha = multiplaEscolha,
            };
            selRegistro.fSelecionados = pFiltro.Selecionados;
            selRegistro.execute();
            return selRegistro;
        }
        #endregion
    }
}
