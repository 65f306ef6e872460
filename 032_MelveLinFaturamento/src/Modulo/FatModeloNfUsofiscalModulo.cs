/*
 * Manages FAT_MODELO_NF_USOFISCAL, a table that pairs a model code with a description and two
 * integration flags, INTEGRACAO_LIVRO_FISCAL and INTEGRA_SPED_PIS_COFINS. Several read methods
 * return the whole table ordered by code, each into a different model type.
 * ObterDadosDoModeloNFLicroFiscal fetches a single code through the QueryModeloNFLivroFiscal
 * property. Post, Put and Delete run their SQL and then write a change log through the shared
 * FuncoesGerais instance; Put and Delete first read the current row so the log holds the prior
 * state. SelregistroModeloNfUsoFiscal instead configures and runs a SelRegistro object over the
 * same table.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Requests.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.Faturamento.Modulo
{
    public class FatModeloNfUsofiscalModulo : BaseModulo
    {
        /// <summary>
        /// Created with its parameterless constructor rather than with this module's DbContext.
        /// Post, Put and Delete use it only for GravaLogAlteracao.
        /// </summary>
        private readonly FuncoesGerais _funcoesGerais = new FuncoesGerais();

        #region Construtores
        public FatModeloNfUsofiscalModulo() { }
        public FatModeloNfUsofiscalModulo(IMelveLinDbContext dbContext) : base(dbContext) { }
        #endregion

        /// <summary>
        /// Returns every row ordered by code, with the two flag columns included.
        /// </summary>
        public List<FatModeloNfUsofiscalResponseModel> ObterListaModeloNfUsofiscal()
        {
            var queryModeloNfUsoFiscal = @"SELECT COD_MODELO_NF_USOFISCAL CodModeloNfUsofiscal
                                    ,DES_MODELO DesModelo
                                    ,INTEGRACAO_LIVRO_FISCAL IntegracaoLivroFiscal
                                    ,INTEGRA_SPED_PIS_COFINS IntegraSpedPisCofins
                            FROM FAT_MODELO_NF_USOFISCAL
                            ORDER BY COD_MODELO_NF_USOFISCAL";

            return DbContext.ObterLista<FatModeloNfUsofiscalResponseModel>(queryModeloNfUsoFiscal);
        }

        #region MovimentoFiscalMetodos 
        /// <summary>
        /// Single-row query filtered by :modelo, with aliases matching ModeloNFLivroFiscalModel.
        /// Only ObterDadosDoModeloNFLicroFiscal reads it.
        /// </summary>
        private string QueryModeloNFLivroFiscal
        {
            get
            {
                var queryModeloNFLivroFiscal = @"SELECT
                 fmnu.COD_MODELO_NF_USOFISCAL codModeloNfUsoFiscal,
                 fmnu.DES_MODELO desModelo,
                 fmnu.INTEGRACAO_LIVRO_FISCAL integracaoLivroFiscal,
                 fmnu.INTEGRA_SPED_PIS_COFINS integraSpedPisCofins
              FROM
                 FAT_MODELO_NF_USOFISCAL fmnu
              WHERE
                 fmnu.COD_MODELO_NF_USOFISCAL = :modelo";

                return queryModeloNFLivroFiscal;
            }
        }
        #endregion

        #region ModeloNFLivroModuloMetodos 
        /// <summary>
        /// Same rows and order as ObterListaModeloNfUsofiscal, but mapped to
        /// ModeloNFLivroFiscalModel and copied into an array.
        /// </summary>
        public ModeloNFLivroFiscalModel[] Get()
        {
            var queryModeloNFLivroFiscal = @"SELECT COD_MODELO_NF_USOFISCAL AS CodModeloNFUsoFiscal,
                                        DES_MODELO AS DesModelo,
                                        INTEGRACAO_LIVRO_FISCAL AS IntegracaoLivroFiscal,
                                        INTEGRA_SPED_PIS_COFINS AS IntegraSpedPISCofins
                                        FROM FAT_MODELO_NF_USOFISCAL ORDER BY COD_MODELO_NF_USOFISCAL";

            return DbContext.ObterLista<ModeloNFLivroFiscalModel>(queryModeloNFLivroFiscal).ToArray();
        }

        /// <summary>
        /// Returns the model for the given code and throws BeltaroException when none is
        /// registered. Callers may rely on a non-null result.
        /// </summary>
        public ModeloNFLivroFiscalModel ObterDadosDoModeloNFLicroFiscal(string modelo)
        {
            // The anonymous object's property modelo binds to the :modelo placeholder in
            // QueryModeloNFLivroFiscal.
            var modeloNFLivroFiscalModel = DbContext.Obter<ModeloNFLivroFiscalModel>(QueryModeloNFLivroFiscal, new { modelo });

            if (modeloNFLivroFiscalModel is null)
                throw new BeltaroException($"[Erro 2948] Não foi encontrado em Manutenção dos Modelos N.F’s para uso nos Livros Fiscais [MelveLinPrincipal -> Configuração -> Cadastros -> Modelos N.F.'S Uso Livros Fiscais]. Cadastre-o o mesmo para o modelo {modelo}.");

            return modeloNFLivroFiscalModel;
        }

        public void Post(ModeloNFLivroFiscalModel modeloNFLivroFiscal)
        {
            var queryModeloNFLFiscal = @"INSERT INTO FAT_MODELO_NF_USOFISCAL 
                                    ( COD_MODELO_NF_USOFISCAL, DES_MODELO,
                                      INTEGRACAO_LIVRO_FISCAL, INTEGRA_SPED_PIS_COFINS )
                                     VALUES ( :codModeloNfUsofiscal, :desModelo, :integracaoLivroFiscal, :integraSpedPisCofins )";

            DbContext.Execute(queryModeloNFLFiscal, modeloNFLivroFiscal);

            // The log is written only after Execute returns, so an insert that throws leaves no
            // log entry. The inserted model is passed as both the old and the new state.
            _funcoesGerais.GravaLogAlteracao(1, 1, "I", "FAT_MODELO_NF_USOFISCAL", modeloNFLivroFiscal.codModeloNfUsofiscal, modeloNFLivroFiscal, modeloNFLivroFiscal, null, null);
        }

        public bool VerificaBanco(string codModeloNfUsoFiscal)
        {
            // Returns true only when the scalar comes back as 1, which the query yields when a row
            // with this code exists.
            return DbContext.ObterScalar<int>(@"select 1 from FAT_MODELO_NF_USOFISCAL where COD_MODELO_NF_USOFISCAL = :codModeloNfUsoFiscal", new { codModeloNfUsoFiscal }) == 1;
        }

        /// <summary>
        /// Base SELECT with no WHERE. Callers append a clause that starts with a space, because the
        /// text ends right after the table name.
        /// </summary>
        private static string GetSelectString()
        {
            var querySelectModalidade = @"SELECT COD_MODELO_NF_USOFISCAL AS codModeloNfUsoFiscal,
                            DES_MODELO AS desModelo,
                            INTEGRACAO_LIVRO_FISCAL AS integracaoLivroFiscal,
                            INTEGRA_SPED_PIS_COFINS AS integraSpedPisCofins
                            FROM FAT_MODELO_NF_USOFISCAL";

            return querySelectModalidade;
        }

        public void Put(ModeloNFLivroFiscalRequest modeloNFLivroFiscalResponse)
        {
            // The previous state is read before the update so the log can record old against new.
            // The read is keyed by codModeloNfUsofiscal, the same code the UPDATE filters by.
            var modeloNFLivroFiscal = DbContext.Obter<ModeloNFLivroFiscalModel>(GetSelectString() + " where COD_MODELO_NF_USOFISCAL = :codModeloNfUsofiscal", new { modeloNFLivroFiscalResponse.codModeloNfUsofiscal });

            // The code column itself can change: the row found by the old code
            // :codModeloNfUsofiscal receives :codModeloNfUsofiscalUpdate. For example, a request
            // with codModeloNfUsofiscal 55 and codModeloNfUsofiscalUpdate 65 renames row 55 to 65,
            // while the log entry below is still keyed by 55.
            var queryModeloNFUpdate = @"UPDATE FAT_MODELO_NF_USOFISCAL SET COD_MODELO_NF_USOFISCAL = :codModeloNfUsofiscalUpdate,
                                    DES_MODELO = :desModelo,
                                    INTEGRACAO_LIVRO_FISCAL = :integracaoLivroFiscal,
                                    INTEGRA_SPED_PIS_COFINS = :integraSpedPisCofins 
                                    WHERE COD_MODELO_NF_USOFISCAL = :codModeloNfUsofiscal";

            DbContext.Execute(queryModeloNFUpdate, modeloNFLivroFiscalResponse);

            _funcoesGerais.GravaLogAlteracao(1, 1, "A", "FAT_MODELO_NF_USOFISCAL", modeloNFLivroFiscalResponse.codModeloNfUsofiscal, modeloNFLivroFiscal, modeloNFLivroFiscalResponse, null, null);
        }
        public void Delete(string fatModeloNFUsoFiscal)
        {
            // Reads the row before deleting it, because nothing is left to log afterwards. The
            // same snapshot is passed as both states of the "E" log entry.
            var fatModeloNFLivroFiscalModel = DbContext.Obter<ModeloNFLivroFiscalModel>(GetSelectString() + " where COD_MODELO_NF_USOFISCAL = :fatModeloNFUsoFiscal", new { fatModeloNFUsoFiscal });

            var queryModeloNFLFiscal = @"DELETE FROM FAT_MODELO_NF_USOFISCAL
                                    WHERE COD_MODELO_NF_USOFISCAL = :fatModeloNFUsoFiscal";

            DbContext.Execute(queryModeloNFLFiscal, new { fatModeloNFUsoFiscal });

            _funcoesGerais.GravaLogAlteracao(1, 1, "E", "FAT_MODELO_NF_USOFISCAL", fatModeloNFUsoFiscal, fatModeloNFLivroFiscalModel, fatModeloNFLivroFiscalModel, null, null);
        }
        /// <summary>
        /// Returns only code and description, ordered by code.
        /// </summary>
        public List<ModeloNFModel> RetornaModelosNF()
        {
            var queryModeloNFModel = @"SELECT COD_MODELO_NF_USOFISCAL AS CodModeloNfUsofiscal,
                                        DES_MODELO AS DesModelo
                                 FROM FAT_MODELO_NF_USOFISCAL ORDER BY COD_MODELO_NF_USOFISCAL ";

            return DbContext.ObterLista<ModeloNFModel>(queryModeloNFModel);
        }
        /// <summary>
        /// When usaOrderByDesc is true, rows are ordered by the DES_MODELO description column,
        /// ascending since no DESC keyword is added. Otherwise they are ordered by code.
        /// </summary>
        public SelRegistro SelregistroModeloNfUsoFiscal(SelregistroModeloNfFiscal pFiltro, bool usaOrderByDesc = false)
        {
            string cCmdStr;
            cCmdStr = @"select COD_MODELO_NF_USOFISCAL, DES_MODELO
                     from FAT_MODELO_NF_USOFISCAL ";
            if (usaOrderByDesc)
            {
                cCmdStr = cCmdStr + " order by DES_MODELO";
            }
            else
            {
                cCmdStr = cCmdStr + " order by COD_MODELO_NF_USOFISCAL";
            }
            // The selection object receives column captions, separators and the command text, then
            // takes MultiplaEscolha and Selecionados from the filter. Only after all of that is
            // execute() called, and the same object is returned.
            SelRegistro lRetorno = new SelRegistro();
            lRetorno.fChaveTipoString = false;
            lRetorno.fCampoChave = "Código";
            lRetorno.fCampoDescricao = "Descrição";
            lRetorno.fSeparadorCampo = ".";
            lRetorno.fSeparadorRegistro = ",";
            lRetorno.Colunas = new String[] { "Código", "Descrição" };
            lRetorno.fCommandText = cCmdStr;
            lRetorno.fIndice = 0;
            lRetorno.fMultiplaEscolha = pFiltro.MultiplaEscolha;
            lRetorno.fSelecionados = pFiltro.Selecionados;
            lRetorno.execute();
            return lRetorno;
        }
        #endregion
    }
}
