/*
 * Reads and changes the service rows (RENNOTIA_SG_SERVICO_CLARA) of one SG within an OS, filtering
 * by the inherited CodEmpresa and CodRevenda. ObterListaServicos lists the stored rows with Tempo
 * and Valor passed through Trunca(2). ObterServicos builds the factory list through required joins
 * to OFI_SERVICO and OFI_MAODEOBRA. ObterServicosOs offers the OS's own 'G' or 'R' services that
 * are not yet in RENNOTIA_SG_SERVICO. ManutencaoServicoSGClara decides between insert and update
 * by first probing for the row through ObterServicoClara.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using MelveLin.Utils.CNPComponentes;
using MelveLin.DTO.Models.Fabrica.RENNOTIA.GarantiasClara;
using MelveLin.ExceptionManager;
using MelveLin.DTO.Requests.Fabrica.RENNOTIA.Clara;
using System.Linq;
using System.Data.Common;

namespace MelveLin.Fabrica.RENNOTIA.Modulo.GarantiaClara
{
    /// <summary>
    /// Unlike the parts module, the write methods here return a message string, not the saved
    /// model.
    /// </summary>
    public class RennotiaSGClaraServicosModulo : RennotiaSGClaraBaseModulo
    {
        /// <summary>
        /// The company and dealer codes go to the base class, which provides DbContext and the
        /// CodEmpresa/CodRevenda filters used below.
        /// </summary>
        public RennotiaSGClaraServicosModulo(int empresa, int revenda) : base(empresa, revenda)
        { }

        /// <summary>
        /// Calcula o total de serviços
        /// </summary>
        public decimal CalculaTotalSgServicos(int nroOs, long nroSg)
        {
            // Adds up TEMPO × VALOR over the SG's rows; for example, 1.5 × 100.00 plus 2 × 50.00
            // gives 250.00, and COALESCE turns a NULL sum into 0. Stored values are used without
            // the Trunca(2) that ObterListaServicos applies, so this total can differ from one
            // computed from that list.
            try
            {
                #region SQL
                string sql = @"SELECT COALESCE(sum(MSS.TEMPO * MSS.VALOR), 0) TOTAL_SERVICOS
                            FROM RENNOTIA_SG_SERVICO_CLARA MSS 
                            WHERE MSS.EMPRESA = :CodEmpresa
	                            AND MSS.REVENDA = :CodRevenda
	                            AND MSS.NRO_OS = :nroOs
	                            AND MSS.NRO_SG = :nroSg
                            GROUP BY MSS.EMPRESA, MSS.REVENDA, MSS.NRO_OS, MSS.NRO_SG";

                #endregion
                return DbContext.ObterScalar<decimal>(sql, new { CodEmpresa, CodRevenda, nroOs, nroSg });
            }
            catch (Exception e)
            {
                throw new BeltaroException(e, "Erro ao obter calculos total serviços SG", e.Message, new StackTrace(true), 500);
            }

        }

        /// <summary>
        /// Exclui todos os serviços adicionados ao SG Clara
        /// </summary>
        public void ExcluirServicosClara(int nroOs, long nroSg, DbTransaction transaction)
        {
            // Only the DELETE is enlisted in the caller's transaction. The existence check runs
            // without it, and when there are no services nothing is executed.
            try
            {
                var listaServicosSgClara = ObterListaServicos(nroOs, nroSg);
                if (listaServicosSgClara.Count > 0)
                {
                    #region SQL
                    string sql = @"DELETE FROM RENNOTIA_SG_SERVICO_CLARA WHERE EMPRESA = :CodEmpresa AND REVENDA = :CodRevenda AND NRO_OS = :nroOs AND NRO_SG = :nroSg";
                    #endregion
                    DbContext.Execute(sql, new { CodEmpresa, CodRevenda, nroOs, nroSg }, transaction);
                }
            }
            catch (Exception e)
            {
                // An error from ObterListaServicos reaches this catch already as a
                // BeltaroException and is wrapped again.
                throw new BeltaroException(e, "Erro ao exluir serviço do SG Capa Clara", e.Message, new StackTrace(true), 500);
            }
        }

        /// <summary>
        /// Obtem os serviços vinculados a OS
        /// </summary>
        public List<SgClaraServicosModel> ObterListaServicos(int nroOs, long nroSg)
        {
            try
            {
                #region SQL
                // The LEFT JOINs keep services that have no OFI_SERVICO or OFI_MAODEOBRA row; for
                // those, MaodeObra and DesResumida come back null.
                string sql = @"SELECT 	MSS.EMPRESA 		AS Empresa,
			                    MSS.REVENDA 		    AS Revenda,
			                    MSS.NRO_OS			    AS NroOs,
			                    MSS.NRO_SG			    AS NroSg,
			                    MSS.SEQUENCIA		    AS Sequencia,
			                    MSS.SERVICO			    AS Servico,
			                    MSS.TEMPO			    AS Tempo,
			                    MSS.VALOR			    AS Valor,
			                    MSS.NRO_LANCAMENTO	    AS NroLancamento,
			                    OSE.MAODEOBRA		    AS MaodeObra,
			                    OMO.DES_RESUMIDA	    AS DesResumida
	                    FROM RENNOTIA_SG_SERVICO_CLARA MSS
		                    LEFT JOIN OFI_SERVICO OSE ON (OSE.EMPRESA = MSS.EMPRESA AND OSE.SERVICO = MSS.SERVICO)
		                    LEFT JOIN OFI_MAODEOBRA OMO ON (OSE.EMPRESA = OMO.EMPRESA AND OSE.MAODEOBRA = OMO.MAODEOBRA)
	                    WHERE MSS.EMPRESA = :CodEmpresa AND MSS.REVENDA = :CodRevenda AND MSS.NRO_OS = :nroOs AND MSS.NRO_SG = :nroSg 
                        ORDER BY SEQUENCIA";
                #endregion

                var lista = DbContext.ObterLista<SgClaraServicosModel>(sql, new { CodEmpresa, CodRevenda, nroOs, nroSg });

                if (lista.Any())
                {
                    foreach (var item in lista)
                    {
                        // A null Tempo or Valor becomes 0, and a present value is replaced by its
                        // Trunca(2) result. Only the returned list changes; the table keeps the
                        // stored figures.
                        item.Tempo = item.Tempo.HasValue ? item.Tempo.Value.Trunca(2) : 0;
                        item.Valor = item.Valor.HasValue ? item.Valor.Value.Trunca(2) : 0;
                    }
                }
                return lista;
            }
            catch (Exception e)
            {
                throw new BeltaroException(e, "Erro ao obter dados da consulta Clara", e.Message, new StackTrace(true), 500);
            }
        }

        /// <summary>
        /// Obter lista de serviços que serão enviados para fábrica original
        /// </summary>
        public List<ServicoClaraModel> ObterServicos(int nroOs, long nroSg)
        {
            #region SQL
            // Both joins are INNER here, so a service that lacks an OFI_SERVICO or OFI_MAODEOBRA
            // row is dropped. CodigoOperacao carries NRO_LANCAMENTO and IdExterno carries SERVICO.
            // TEMPO is not selected, and VALOR is not passed through Trunca. There is no try
            // block, so errors reach the caller unwrapped.
            string sql = @"SELECT	MSS.NRO_LANCAMENTO	AS CodigoOperacao, 
		                        MSS.VALOR			AS Valor, 
		                        MSS.SERVICO			AS IdExterno, 
		                        OMA.MAODEOBRA       AS MaodeObra,  
		                        OMA.DES_RESUMIDA    AS Descricao 
                        FROM RENNOTIA_SG_SERVICO_CLARA MSS 
	                        INNER JOIN OFI_SERVICO OSE ON (MSS.EMPRESA = OSE.EMPRESA AND  MSS.SERVICO = OSE.SERVICO) 
	                        INNER JOIN OFI_MAODEOBRA OMA ON (OSE.EMPRESA = OMA.EMPRESA AND  OSE.MAODEOBRA = OMA.MAODEOBRA) 
                        WHERE MSS.EMPRESA = :CodEmpresa 
	                        AND MSS.REVENDA = :CodRevenda 
	                        AND MSS.NRO_OS = :nroOs 
	                        AND MSS.NRO_SG = :nroSg";
            #endregion
            return DbContext.ObterLista<ServicoClaraModel>(sql, new { CodEmpresa, CodRevenda, nroOs, nroSg });
        }

        /// <summary>
        /// Obter Serviço da OS originária
        /// </summary>
        public List<SgClaraServicosModel> ObterServicosOs(FiltroSGClaraRequest filtro)
        {
            try
            {
                #region SQL
                // Starts from the OS's service launches (OFI_SERVICO_OS) whose service type has
                // TIPO_SERVICO_OS 'G' or 'R'. The LEFT JOIN to RENNOTIA_SG_SERVICO plus the IS
                // NULL test keeps only launches with no row there for the same service, launch
                // number and OS. That table is RENNOTIA_SG_SERVICO, not the
                // RENNOTIA_SG_SERVICO_CLARA table this module writes. Tempo comes from
                // UNIDADE_TEMPO and Valor from VAL_SERVICO, ordered by launch number.
                string sql = @"SELECT	SE.SERVICO			AS Servico,
		                            SE.UNIDADE_TEMPO 	AS Tempo,
		                            SE.MAODEOBRA		AS MaoDeObra, 
		                            SE.MODELO_SERVICO	AS ModeloServico, 
		                            MO.DES_RESUMIDA		AS Descricao,
		                            OSO.NRO_LANCAMENTO	AS NroLancamento,
		                            OSO.VAL_SERVICO		AS Valor
                            FROM OFI_SERVICO SE
                            INNER JOIN OFI_MAODEOBRA MO ON SE.EMPRESA = MO.EMPRESA AND SE.MAODEOBRA = MO.MAODEOBRA
                            INNER JOIN OFI_SERVICO_OS OSO ON OSO.EMPRESA = SE.EMPRESA AND OSO.SERVICO = SE.SERVICO
                            INNER JOIN OFI_TIPO_SERVICO OTS ON OTS.EMPRESA = OSO.EMPRESA AND OTS.REVENDA = OSO.REVENDA AND OTS.TIPO_SERVICO = OSO.TIPO_SERVICO     
                            LEFT JOIN RENNOTIA_SG_SERVICO MSS ON MSS.EMPRESA = SE.EMPRESA AND MSS.SERVICO = SE.SERVICO AND MSS.NRO_LANCAMENTO = OSO.NRO_LANCAMENTO AND MSS.NRO_OS = OSO.NRO_OS
                            WHERE OTS.TIPO_SERVICO_OS IN ( 'G', 'R')    
                                AND OSO.EMPRESA  = :CodEmpresa 
                                AND OSO.REVENDA  = :CodRevenda 
                                AND OSO.NRO_OS   = :nroOs 
                                AND MSS.NRO_LANCAMENTO IS NULL
                            ORDER BY OSO.NRO_LANCAMENTO";
                #endregion

                // Only NroOs is taken from the filter, so the SG number has no effect on which
                // services are returned.
                return DbContext.ObterLista<SgClaraServicosModel>(sql, new { CodEmpresa, CodRevenda, filtro.NroOs });
            }
            catch (Exception e)
            {
                throw new BeltaroException(e, "Erro ao obter Lista de Serviços da OS", e.Message, new StackTrace(true), 500);
            }
        }

        /// <summary>
        /// Inclui ou altera Serviço Clara
        /// </summary>
        public string ManutencaoServicoSGClara(SgClaraServicosModel model)
        {
            // Inserts when Sequencia is 0 or when no row exists for this OS, SG and sequence;
            // otherwise it updates. For example, a model with Sequencia 5 whose row was deleted is
            // inserted again under the sequence ObterSequencia returns, not under 5.
            if (model.Sequencia == 0 || ObterServicoClara(model.NroOs, model.NroSg, model.Sequencia) == null)
            {
                return IncluirServico(model);
            }
            return AtualizarServico(model);
        }

        /// <summary>
        /// Obtém Serviços do SG Clara
        /// </summary>
        private SgClaraServicosModel ObterServicoClara(int nroOs,long nroSg, int sequencia)
        {
            #region SQL
            // Reads one row by its full key with no joins; here it is used only as the existence
            // probe in ManutencaoServicoSGClara.
            string sql = @"SELECT EMPRESA		AS Empresa
                              ,REVENDA		AS Revenda
                              ,NRO_OS		AS NroOs
                              ,NRO_SG		AS NroSg
                              ,SEQUENCIA	AS Sequencia
                              ,SERVICO		AS Servico
                              ,TEMPO		AS Tempo
                              ,VALOR		AS Valor
                              ,NRO_LANCAMENTO	AS NroLancamento
                          FROM RENNOTIA_SG_SERVICO_CLARA
                          WHERE EMPRESA = :CodEmpresa AND REVENDA = :CodRevenda AND NRO_OS = :nroOs AND NRO_SG = :nroSg AND SEQUENCIA = :Sequencia";
            #endregion
            return DbContext.Obter <SgClaraServicosModel> (sql, new { CodEmpresa, CodRevenda, nroOs, nroSg, sequencia });      
        }

        /// <summary>
        /// Inclui Serviço Clara
        /// </summary>
        private string IncluirServico(SgClaraServicosModel model)
        {
            try
            {
                // The new SEQUENCIA comes from the base ObterSequencia for this table, OS and SG.
                // It is not written back to the model, so the caller never learns it.
                int sequencia = ObterSequencia("RENNOTIA_SG_SERVICO_CLARA", model.NroOs, model.NroSg);
                #region SQL
                string sql = @"INSERT INTO RENNOTIA_SG_SERVICO_CLARA
                                (EMPRESA,REVENDA,NRO_OS,NRO_SG,SEQUENCIA,SERVICO,TEMPO,VALOR,NRO_LANCAMENTO)
                            VALUES
                                (:CodEmpresa,:CodRevenda,:NroOs,:NroSg,:sequencia,:Servico,:Tempo,:Valor,:NroLancamento)";
                #endregion

                // EMPRESA and REVENDA come from the inherited codes, not from the model. Tempo and
                // Valor are stored as given, without Trunca.
                DbContext.Execute(sql, new { CodEmpresa,CodRevenda,model.NroOs,model.NroSg,sequencia,model.Servico,model.Tempo,model.Valor,model.NroLancamento});

                return "Serviço cadastrado com sucesso.";
            }
            catch (Exception e)
            {
                throw new BeltaroException(e, "Erro ao cadastrar Serviço do SG Clara", e.Message, new StackTrace(true), 500);
            }
        }

        /// <summary>
        /// Atualiza Serviço Clara
        /// </summary>
        private string AtualizarServico(SgClaraServicosModel model)
        {
            try
            {
                #region SQL
                // SERVICO and NRO_LANCAMENTO are overwritten along with TEMPO and VALOR; the key
                // columns are only matched.
                string sql = @"UPDATE RENNOTIA_SG_SERVICO_CLARA
                               SET SERVICO = :Servico
                                  ,TEMPO = :Tempo
                                  ,VALOR = :Valor
                                  ,NRO_LANCAMENTO = :NroLancamento
                             WHERE EMPRESA = :CodEmpresa AND REVENDA = :CodRevenda AND NRO_OS = :NroOs AND NRO_SG = :NroSg AND SEQUENCIA = :Sequencia";
                #endregion
                DbContext.Execute(sql, new
                {
                    model.Servico,
                    model.Tempo,
                    model.Valor,
                    model.NroLancamento,
                    CodEmpresa,
                    CodRevenda,
                    model.NroOs,
                    model.NroSg,
                    model.Sequencia
                });

                // The update count is not checked; on the ManutencaoServicoSGClara path, the row
                // was found to exist just before.
                return "Serviço atualizado com sucesso.";
            }
            catch (Exception e)
            {
                throw new BeltaroException(e, "Erro ao atualizar Serviço do SG Clara", e.Message, new StackTrace(true), 500);
            }
        }

        /// <summary>
        /// Exclui Serviço vinculado a SG Clara
        /// </summary>
        public string ExcluirServico(int nroOs, int nroSg, int sequencia)
        {
            try
            {
                #region SQL
                string sql = @"DELETE RENNOTIA_SG_SERVICO_CLARA
                            WHERE EMPRESA = :CodEmpresa AND REVENDA = :CodRevenda AND NRO_OS = :nroOs AND NRO_SG = :nroSg AND SEQUENCIA = :Sequencia";
                #endregion
                // At most the one row with this sequence is deleted, and the success text is
                // returned whether or not a row matched.
                DbContext.Execute(sql, new { CodEmpresa, CodRevenda, nroOs, nroSg, sequencia });

                return "Serviço excluído com sucesso.";
            }
            catch (Exception e)
            {
                throw new BeltaroException(e, "Erro ao excluir o Serviço do SG Clara", e.Message, new StackTrace(true), 500);
            }
        }
    }
}
