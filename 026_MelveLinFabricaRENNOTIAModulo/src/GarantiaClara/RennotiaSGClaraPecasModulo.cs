/*
 * Reads and changes the part rows (RENNOTIA_SG_ITEM_CLARA) of one SG within an OS, filtering every
 * statement by the inherited CodEmpresa and CodRevenda. Read queries join each row to
 * PEC_ITEM_ESTOQUE for codes and descriptions. They split parts into factory and non-factory lists
 * by ITEM_DE_FABRICA and pick out the causing part. Writes go through ManutencaoSGClaraPecas,
 * which chooses insert or update by Sequencia. The list query turns the stored 'S'/'N' flag into
 * 'Sim'/'Não', and saving turns it back.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using MelveLin.DTO.Models.Fabrica.RENNOTIA.GarantiasClara;
using MelveLin.ExceptionManager;
using MelveLin.DTO.Requests.Fabrica.RENNOTIA.Clara;
using System.Linq;
using System.Data.Common;

namespace MelveLin.Fabrica.RENNOTIA.Modulo.GarantiaClara
{
    public class RennotiaSGClaraPecasModulo : RennotiaSGClaraBaseModulo
    {
        /// <summary>
        /// DbContext, CodEmpresa and CodRevenda used below are not declared here; they are
        /// inherited from the base, which receives these codes.
        /// </summary>
        public RennotiaSGClaraPecasModulo(int empresa, int revenda) : base(empresa, revenda)
        { }

        /// <summary>
        /// Calcula total os itens adicionados ao SG Clara
        /// </summary>
        public decimal CalculaTotalSgPecas(int nroOs, long nroSg)
        {
            // Adds up QTD_SG × VAL_UNITARIO over the SG's items, so QTD_OS plays no part; for
            // example, items 2 × 30.00 and 1 × 15.00 give 75.00. COALESCE turns a NULL sum into 0.
            try
            {
                #region SQL
                string sql = @"SELECT COALESCE(sum(MSI.QTD_SG * MSI.VAL_UNITARIO), 0) TOTAL_ITENS
                        FROM RENNOTIA_SG_ITEM_CLARA MSI
                        WHERE MSI.EMPRESA = :CodEmpresa
	                          AND MSI.REVENDA = :CodRevenda
	                          AND MSI.NRO_OS = :nroOs
	                          AND MSI.NRO_SG = :nroSg
                        GROUP BY MSI.EMPRESA, MSI.REVENDA, MSI.NRO_OS, MSI.NRO_SG";
                #endregion
                return DbContext.ObterScalar<decimal>(sql, new { CodEmpresa, CodRevenda, nroOs, nroSg });
            }
            catch (Exception e)
            {
                // Any failure is rethrown as BeltaroException with a fixed text, the original
                // message and status 500; the other try blocks follow the same pattern.
                throw new BeltaroException(e, "Erro ao obter Total de Peças do SG Clara", e.Message, new StackTrace(true), 500);
            }
        }

        /// <summary>
        /// Exclui todas peças adicionadas ao SG Clara
        /// </summary>
        public void ExcluirPecasClara(int nroOs, long nroSg, DbTransaction transaction)
        {
            // Only the DELETE is enlisted in the caller's transaction; the existence check runs
            // without it, and commit or rollback stays with the caller.
            try
            {
                var listaItensSgClara = ObterListaItensPecas(nroOs, nroSg);
                // With no items no statement is issued; otherwise a single DELETE removes every
                // item of this OS and SG.
                if (listaItensSgClara.Count > 0)
                {
                    #region SQL
                    string sql = @"DELETE FROM RENNOTIA_SG_ITEM_CLARA WHERE EMPRESA = :CodEmpresa AND REVENDA = :CodRevenda AND NRO_OS = :nroOs AND NRO_SG = :nroSg";
                    #endregion
                    DbContext.Execute(sql, new { CodEmpresa, CodRevenda, nroOs, nroSg }, transaction);
                }
            }
            catch (Exception e)
            {
                // An error from ObterListaItensPecas is already a BeltaroException when it reaches
                // this catch, and it is wrapped a second time.
                throw new BeltaroException(e, "Erro ao excluir Peças SG Clara", e.Message, new StackTrace(true), 500);
            }
        }

        /// <summary>
        /// Exclui uma peça do SG Clara
        /// </summary>
        public string ExcluirPeca(int nroOs, int nroSg, int sequencia)
        {
            try
            {
                #region SQL
                string sql = @"DELETE FROM RENNOTIA_SG_ITEM_CLARA WHERE EMPRESA = :CodEmpresa AND REVENDA = :CodRevenda AND NRO_OS = :nroOs AND NRO_SG = :nroSg AND SEQUENCIA = :sequencia";
                #endregion
                // Execute's result is not read, so the success text is returned whether one row or
                // none was deleted.
                DbContext.Execute(sql, new { CodEmpresa, CodRevenda, nroOs, nroSg, sequencia });
                return "Item excluído com sucesso.";
            }
            catch (Exception e)
            {
                throw new BeltaroException(e, "Erro ao excluir Peça SG Clara", e.Message, new StackTrace(true), 500);
            }
        }

        /// <summary>
        /// Obtém os itens adicionados SG Clara
        /// </summary>
        public List<SgClaraItensPecasModel> ObterListaItensPecas(int nroOs, long nroSg)
        {
            try
            {
                #region SQL
                // The INNER JOIN leaves out items whose stock record is missing. A PECA_CAUSADORA
                // of 'S' is shown as 'Sim', and anything else, NULL included, is shown as 'Não'.
                // Rows are ordered by SEQUENCIA.
                string sql = @"SELECT 	MSI.EMPRESA			AS Empresa,
			                        MSI.REVENDA 		AS Revenda,
			                        MSI.NRO_OS			AS NroOs,
			                        MSI.NRO_SG			AS NroSg,
			                        MSI.SEQUENCIA		AS Sequencia,
                                    CASE 
										WHEN MSI.PECA_CAUSADORA	= 'S' THEN 'Sim'
										ELSE  'Não'
									END                                    
                                    AS PecaCausadora,
			                        MSI.ITEM_ESTOQUE	AS ItemEstoque,
			                        MSI.QTD_OS			AS QtdOs,
			                        MSI.QTD_SG			AS QtdSg,
			                        MSI.VAL_UNITARIO	AS ValUnitario,
			                        PIE.DES_ITEM_ESTOQUE AS DesItemEstoque,
                                    PIE.ITEM_ESTOQUE_PUB AS ItemEstoquePub
	                    FROM RENNOTIA_SG_ITEM_CLARA MSI
		                    INNER JOIN PEC_ITEM_ESTOQUE PIE ON (MSI.EMPRESA = PIE.EMPRESA AND MSI.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE)
	                    WHERE MSI.EMPRESA = :CodEmpresa AND MSI.REVENDA = :CodRevenda AND MSI.NRO_OS = :nroOs AND MSI.NRO_SG = :nroSg
	                    ORDER BY MSI.SEQUENCIA";
                #endregion
                return DbContext.ObterLista<SgClaraItensPecasModel>(sql, new { CodEmpresa, CodRevenda, nroOs, nroSg });
            }
            catch (Exception e)
            {
                throw new BeltaroException(e, "Erro ao obter lista de Peças do SG Clara", e.Message, new StackTrace(true), 500);
            }
        }

        /// <summary>
        /// Obter lista de peças para OS realizada na fábrica original
        /// </summary>
        public List<PecaInstaladaModel> ObterPecasUtilizadasDaFabrica(int nroOs, long nroSg)
        {
            #region SQL
            // Factory parts are those with ITEM_DE_FABRICA = 'S'; a NULL flag counts as 'N'.
            // Quantity comes from QTD_SG and CodPeca from ITEM_EDICAO.
            string sql = @"SELECT  MSI.QTD_SG				AS Quantidade,
		                        PIE.ITEM_ESTOQUE_PUB    AS IdExterno,
                                PIE.ITEM_EDICAO         AS CodPeca
                        FROM RENNOTIA_SG_ITEM_CLARA MSI
	                        INNER JOIN PEC_ITEM_ESTOQUE PIE ON (MSI.EMPRESA = PIE.EMPRESA AND MSI.ITEM_ESTOQUE  = PIE.ITEM_ESTOQUE) 
                        WHERE COALESCE(PIE.ITEM_DE_FABRICA,'N') = 'S'    
	                        AND MSI.EMPRESA = :CodEmpresa 
	                        AND MSI.REVENDA = :CodRevenda 
	                        AND MSI.NRO_OS = :nroOs 
	                        AND MSI.NRO_SG = :nroSg";
            #endregion

            // With no try block here, database errors reach the caller unwrapped.
            var lista = DbContext.ObterLista<PecaInstaladaModel>(sql, new { CodEmpresa, CodRevenda, nroOs, nroSg });
            if (lista.Any())
            {
                foreach (var item in lista)
                {
                    // A null, empty or whitespace-only CodPeca becomes string.Empty, and any other
                    // value is kept as read; e.g. '  ' gives '' while ' 123 ' stays ' 123 '.
                    item.CodPeca = !(string.IsNullOrEmpty(item.CodPeca?.Trim())) ? item.CodPeca : string.Empty;
                }
            }
            return lista;
        }

        /// <summary>
        /// Obter peça causadora
        /// </summary>
        public string ObterPecaCausadora(int nroOs, long nroSg)
        {
            #region Sql
            // MAX yields one value. If several items are flagged 'S', the greatest ITEM_EDICAO
            // wins; if none is flagged, the result is NULL.
            string sql = @"SELECT MAX(PIE.ITEM_EDICAO)  AS PecaCausadora 
                        FROM RENNOTIA_SG_ITEM_CLARA MSI
	                        INNER JOIN PEC_ITEM_ESTOQUE PIE ON (MSI.EMPRESA = PIE.EMPRESA AND MSI.ITEM_ESTOQUE  = PIE.ITEM_ESTOQUE) 
                        WHERE COALESCE(MSI.PECA_CAUSADORA,'N') = 'S'    
	                        AND MSI.EMPRESA = :CodEmpresa 
	                        AND MSI.REVENDA = :CodRevenda 
	                        AND MSI.NRO_OS = :nroOs 
	                        AND MSI.NRO_SG = :nroSg";
            #endregion
            return DbContext.ObterScalar<string>(sql, new { CodEmpresa, CodRevenda, nroOs, nroSg });
        }

        /// <summary>
        /// Obter lista de peças para OS realizada em fabricante diferente da fábrica original
        /// </summary>
        public List<PecaInstaladaModel> ObterPecasUtilizadasOutrosFabricantes(int nroOs, long nroSg)
        {
            #region SQL
            // Takes items whose ITEM_DE_FABRICA is NULL or 'N', so a flag holding any value other
            // than 'S' or 'N' puts the item in neither list. CodPeca and IdExterno both come from
            // ITEM_ESTOQUE_PUB, and NetPrice is the stock item's PRECO_CUSTO, not the SG's
            // VAL_UNITARIO.
            string sql = @"SELECT	PIE.DES_ITEM_ESTOQUE	AS Descricao, 
		                        PIE.PRECO_CUSTO			AS NetPrice,
                                PIE.ITEM_ESTOQUE_PUB    AS CodPeca,  
		                        MSI.QTD_SG				AS Quantidade,
		                        PIE.ITEM_ESTOQUE_PUB	AS IdExterno 
                        FROM RENNOTIA_SG_ITEM_CLARA MSI
	                        INNER JOIN PEC_ITEM_ESTOQUE PIE ON (MSI.EMPRESA = PIE.EMPRESA AND MSI.ITEM_ESTOQUE  = PIE.ITEM_ESTOQUE) 
                        WHERE COALESCE(PIE.ITEM_DE_FABRICA,'N') = 'N'    
	                        AND MSI.EMPRESA = :CodEmpresa 
	                        AND MSI.REVENDA = :CodRevenda 
	                        AND MSI.NRO_OS = :nroOs 
	                        AND MSI.NRO_SG = :nroSg";
            #endregion

            var lista = DbContext.ObterLista<PecaInstaladaModel>(sql, new { CodEmpresa, CodRevenda, nroOs, nroSg });
            if (lista.Any())
            {
                foreach (var item in lista)
                {
                    // A blank code becomes string.Empty here too.
                    item.CodPeca = !(string.IsNullOrEmpty(item.CodPeca?.Trim())) ? item.CodPeca : string.Empty;
                }
            }
            return lista;
        }

        /// <summary>
        /// Inclui ou atualiza peça do SG Clara
        /// </summary>
        public SgClaraItensPecasModel ManutencaoSGClaraPecas(SgClaraItensPecasModel model)
        {
            // A Sequencia of 0 means a new item. Any other value is used as the key of a row to
            // update, and nothing checks first that such a row exists.
            if (model.Sequencia == 0)
            {
                return IncluirPeca(model);
            }

            return AtualizarPeca(model);
        }

        /// <summary>
        /// Incluir peça
        /// </summary>
        private SgClaraItensPecasModel IncluirPeca(SgClaraItensPecasModel model)
        {
            try
            {
                // The new SEQUENCIA is whatever the base ObterSequencia returns for this table, OS
                // and SG.
                int sequencia = ObterSequencia("RENNOTIA_SG_ITEM_CLARA", model.NroOs, model.NroSg);
                // Only the exact text 'Sim' stores 'S'; 'Não', null or 'sim' all store 'N'.
                char causadora = (model.PecaCausadora == "Sim") ? 'S' : 'N';
                #region SQL
                string sql = @"INSERT INTO RENNOTIA_SG_ITEM_CLARA (EMPRESA,REVENDA,NRO_OS,NRO_SG,SEQUENCIA,PECA_CAUSADORA,ITEM_ESTOQUE,QTD_OS,QTD_SG,VAL_UNITARIO)
                                        VALUES (:CodEmpresa,:CodRevenda, :NroOs, :NroSg, :sequencia, :pecaCausadora,:ItemEstoque,:QtdOs,:QtdSg, :ValUnitario)";
                #endregion
                DbContext.Execute(sql, new
                {
                    CodEmpresa,
                    CodRevenda,
                    model.NroOs,
                    model.NroSg,
                    sequencia,
                    pecaCausadora = causadora,
                    model.ItemEstoque,
                    model.QtdOs,
                    model.QtdSg,
                    model.ValUnitario,
                });

                // With the new sequence written back, passing the returned model to
                // ManutencaoSGClaraPecas again takes the update path.
                model.Sequencia = sequencia;
                return model;
            }
            catch (Exception e)
            {
                throw new BeltaroException(e, "Erro ao incluir item do SG Clara", e.Message, new StackTrace(true), 500);
            }
        }

        /// <summary>
        /// Atualizar peça
        /// </summary>
        private SgClaraItensPecasModel AtualizarPeca(SgClaraItensPecasModel model)
        {
            try
            {
                char causadora = (model.PecaCausadora == "Sim") ? 'S' : 'N';
                #region SQL
                // Every editable column is overwritten with the model's value, including null or
                // zero. The key columns are only matched, never changed.
                string sql = @"UPDATE RENNOTIA_SG_ITEM_CLARA SET PECA_CAUSADORA = :pecaCausadora, ITEM_ESTOQUE = :ItemEstoque, QTD_OS = :QtdOs, QTD_SG = :QtdSg, VAL_UNITARIO = :ValUnitario
                        WHERE EMPRESA = :CodEmpresa AND REVENDA = :CodRevenda AND NRO_OS = :NroOs AND NRO_SG = :NroSg AND SEQUENCIA = :Sequencia";
                #endregion

                DbContext.Execute(sql, new
                {
                    pecaCausadora = causadora,
                    model.ItemEstoque,
                    model.QtdOs,
                    model.QtdSg,
                    model.ValUnitario,
                    CodEmpresa,
                    CodRevenda,
                    model.NroOs,
                    model.NroSg,
                    model.Sequencia
                });
                // The model is returned as received; nothing is read back from the database.
                return model;
            }
            catch (Exception e)
            {
                throw new BeltaroException(e, "Erro ao atualizar item do SG Clara", e.Message, new StackTrace(true), 500);
            }
        }
    }
}
