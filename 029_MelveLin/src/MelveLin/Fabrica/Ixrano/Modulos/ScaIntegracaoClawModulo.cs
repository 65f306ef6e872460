/*
 * Reads and writes rows of SCA_STATUS_GARANTIA through the DbContext inherited from BaseModulo. It
 * also looks up a chassis number by service order, joining OFI_ORDEM_SERVICO to OFI_ATENDIMENTO.
 * Each method builds SQL text with colon-prefixed named parameters and passes it to ObterLista,
 * Obter or Execute, together with a parameter object and an optional transaction. The write
 * methods turn the affected-row count into a Portuguese status message rather than returning the
 * count. Callers that need several calls to succeed or fail together pass the same transaction to
 * each.
 */
using System;
using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Results.Fabrica.Ixrano;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;

namespace MelveLin.Fabrica.Ixrano.Modulos
{
    public class ScaIntegracaoClawModulo : BaseModulo
    {
        /// <summary>
        /// Chains to the context constructor with a null context.
        /// </summary>
        public ScaIntegracaoClawModulo() : this(null)
        {

        }

        /// <summary>
        /// Hands the context to BaseModulo; every method below reaches the database only through
        /// the inherited DbContext.
        /// </summary>
        public ScaIntegracaoClawModulo(IMelveLinDbContext dbContext)
            : base(dbContext)
        {
        }

        /// <summary>
        /// Returns the status history of one Empresa/Revenda pair, newest DataStatus first; the
        /// service order number and RrCampanha filters are optional and can be combined.
        /// </summary>
        public List<ScaClawStatusGarantiaResult> ObterHistoricoStatusGarantiaClaw(HistoricoStatusGarantiaClawRequest filtro, IDbTransaction transaction = null)
        {
            var query = @"SELECT 
						ID_STATUS_GARANTIA IdStatusGarantia,
						EMPRESA Empresa,
						REVENDA Revenda,
						DATA_STATUS DataStatus,
						NUMERO_OS NumeroOs,
						CHASSI Chassi,
						TIPO Tipo,
						RR_CAMPANHA RrCampanha,
						PECA_DANIFICADA PecaDanificada,
						COD_FALHA CodFalha,
						DESCRICAO_DA_FALHA DescricaoDaFalha,
						DATA_RECLAMACAO DataReclamacao,
						COD_RESULTADO CodResultado,
						DESCRICAO Descricao,
						RESPOSTA Resposta,
						NF_CREDITO NfCredito,
						DATA_NF_CREDITO DataNfCredito
					FROM SCA_STATUS_GARANTIA
					WHERE
						EMPRESA = :Empresa AND 
						REVENDA = :Revenda ";
            // A null or empty WorkOrdNoField adds no clause, so Empresa 1 and Revenda 2 with no
            // order number returns every status row of that pair.
            if (!string.IsNullOrEmpty(filtro.WorkOrdNoField))
            {
                query += " AND NUMERO_OS = :WorkOrdNoField ";
            }
            if (!string.IsNullOrEmpty(filtro.DmsRefNo))
            {
                query += " AND RR_CAMPANHA = :DmsRefNo ";
            }
            // ORDER BY is appended after all optional AND clauses, because SQL only accepts it
            // after the WHERE conditions.
            query += " ORDER BY DATA_STATUS DESC ";

            // Property names of the anonymous object match the colon placeholders by name; all
            // four values are sent even when a filter clause was not added.
            var retorno = DbContext.ObterLista<ScaClawStatusGarantiaResult>(query, new { filtro.Empresa, filtro.Revenda, filtro.WorkOrdNoField, filtro.DmsRefNo }, transaction);
            return retorno;
        }

        /// <summary>
        /// Retorna lista da tabela SCA_STATUS_GARANTIA para alimentar o fs-plugin
        /// </summary>
        public List<ScaClawStatusGarantiaResult> ObterListaScaStatusGarantia(IDbTransaction transaction = null)
        {
            // Selects the same columns as the history query, but with no WHERE and no ORDER BY, so
            // row order is whatever the database returns.
            var query = @"SELECT 
						ID_STATUS_GARANTIA IdStatusGarantia,
						EMPRESA Empresa,
						REVENDA Revenda,
						DATA_STATUS DataStatus,
						NUMERO_OS NumeroOs,
						CHASSI Chassi,
						TIPO Tipo,
						RR_CAMPANHA RrCampanha,
						PECA_DANIFICADA PecaDanificada,
						COD_FALHA CodFalha,
						DESCRICAO_DA_FALHA DescricaoDaFalha,
						DATA_RECLAMACAO DataReclamacao,
						COD_RESULTADO CodResultado,
						DESCRICAO Descricao,
						RESPOSTA Resposta,
						NF_CREDITO NfCredito,
						DATA_NF_CREDITO DataNfCredito
					FROM SCA_STATUS_GARANTIA";

            // An empty anonymous object is passed because the query has no placeholders.
            var retorno = DbContext.ObterLista<ScaClawStatusGarantiaResult>(query, new { }, transaction);

            return retorno;
        }

        /// <summary>
        /// Retorna registro da tabela SCA_STATUS_GARANTIA para alimentar o fs-plugin
        /// </summary>
        public ScaClawStatusGarantiaResult ObterRegistroScaStatusGarantia(ScaClawStatusGarantiaBaseResult identificadorRegistro, IDbTransaction transaction = null)
        {
            var query = @"SELECT 
						ID_STATUS_GARANTIA IdStatusGarantia,
						EMPRESA Empresa,
						REVENDA Revenda,
						DATA_STATUS DataStatus,
						NUMERO_OS NumeroOs,
						CHASSI Chassi,
						TIPO Tipo,
						RR_CAMPANHA RrCampanha,
						PECA_DANIFICADA PecaDanificada,
						COD_FALHA CodFalha,
						DESCRICAO_DA_FALHA DescricaoDaFalha,
						DATA_RECLAMACAO DataReclamacao,
						COD_RESULTADO CodResultado,
						DESCRICAO Descricao,
						RESPOSTA Resposta,
						NF_CREDITO NfCredito,
						DATA_NF_CREDITO DataNfCredito
					FROM SCA_STATUS_GARANTIA 
					WHERE 
						ID_STATUS_GARANTIA = :IdStatusGarantia";

            // Only IdStatusGarantia of identificadorRegistro is bound, and Obter returns a single
            // mapped row for that key.
            var retorno = DbContext.Obter<ScaClawStatusGarantiaResult>(query, identificadorRegistro, transaction);

            return retorno;
        }

        /// <summary>
        /// Grava registro em SCA_STATUS_GARANTIA
        /// </summary>
        public string CriaRegistroScaStatusGarantia(ScaClawStatusGarantiaResult registro, IDbTransaction transaction = null)
        {
            // All seventeen columns, including the key ID_STATUS_GARANTIA, are taken from
            // registro, so the caller must supply the id.
            string query = @"INSERT INTO SCA_STATUS_GARANTIA (
					ID_STATUS_GARANTIA,
					EMPRESA,
					REVENDA,
					DATA_STATUS,
					NUMERO_OS,
					CHASSI,
					TIPO,
					RR_CAMPANHA,
					PECA_DANIFICADA,
					COD_FALHA,
					DESCRICAO_DA_FALHA,
					DATA_RECLAMACAO,
					COD_RESULTADO,
					DESCRICAO,
					RESPOSTA,
					NF_CREDITO,
					DATA_NF_CREDITO)
					VALUES (
					:IdStatusGarantia,
					:Empresa,
					:Revenda,
					:DataStatus,
					:NumeroOs,
					:Chassi,
					:Tipo,
					:RrCampanha,
					:PecaDanificada,
					:CodFalha,
					:DescricaoDaFalha,
					:DataReclamacao,
					:CodResultado,
					:Descricao,
					:Resposta,
					:NfCredito,
					:DataNfCredito)";

            // There is no try/catch here, so database errors reach the caller as thrown by
            // Execute, unlike in the update and delete methods.
            var result = DbContext.Execute(query, registro, transaction);

            if (result > 0)
            {
                return "Registro gravado com sucesso";
            }
            else
            {
                return "Nenhum registro foi gravado";
            }
        }

        /// <summary>
        /// Altera registro em SCA_STATUS_GARANTIA
        /// </summary>
        public string AlteraRegistroScaStatusGarantia(ScaClawStatusGarantiaResult registro, ScaClawStatusGarantiaBaseResult identificadorRegistro, IDbTransaction transaction = null)
        {
            // The SET clause can change ID_STATUS_GARANTIA itself. The row is therefore located by
            // :OriginalIdStatusGarantia, a parameter separate from the new :IdStatusGarantia.
            string query = @"UPDATE SCA_STATUS_GARANTIA SET 
						ID_STATUS_GARANTIA = :IdStatusGarantia,
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						DATA_STATUS = :DataStatus,
						NUMERO_OS = :NumeroOs,
						CHASSI = :Chassi,
						TIPO = :Tipo,
						RR_CAMPANHA = :RrCampanha,
						PECA_DANIFICADA = :PecaDanificada,
						COD_FALHA = :CodFalha,
						DESCRICAO_DA_FALHA = :DescricaoDaFalha,
						DATA_RECLAMACAO = :DataReclamacao,
						COD_RESULTADO = :CodResultado,
						DESCRICAO = :Descricao,
						RESPOSTA = :Resposta,
						NF_CREDITO = :NfCredito,
						DATA_NF_CREDITO = :DataNfCredito
					WHERE
						ID_STATUS_GARANTIA = :OriginalIdStatusGarantia";

            try
            {
                // ScaClawStatusGarantiaUpdateResult is built from the new values in registro and
                // the identifying record, so that both the SET values and the original key can be
                // bound in one object.
                var result = DbContext.Execute(query, new ScaClawStatusGarantiaUpdateResult(registro, identificadorRegistro), transaction);

                // Zero affected rows means no row matched the original id; this is reported as a
                // message, not an exception.
                if (result > 0)
                {
                    return "Registro atualizado com sucesso";
                }
                else
                {
                    return "Nenhum registro foi atualizado";
                }
            }
            catch (Exception ex)
            {
                // Any failure is rethrown as BeltaroException, with the full text of the original
                // exception appended to the message.
                throw new BeltaroException("Erro ao atualizar registro na tabela 'SCA_STATUS_GARANTIA'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), "");
            }
        }

        /// <summary>
        /// Exclui registro da tabela SCA_STATUS_GARANTIA
        /// </summary>
        public string ExcluiRegistroScaStatusGarantia(long IdStatusGarantia, IDbTransaction transaction = null)
        {
            var result = 0;
            string query = @"DELETE FROM SCA_STATUS_GARANTIA WHERE ID_STATUS_GARANTIA = :IdStatusGarantia";
            try
            {
                // The result class serves only as a parameter carrier here, with just
                // IdStatusGarantia set for the :IdStatusGarantia placeholder.
                result = DbContext.Execute(query, new ScaClawStatusGarantiaResult { IdStatusGarantia = IdStatusGarantia }, transaction);
                if (result > 0)
                {
                    // The count is put into the message; for example, result 1 gives "1
                    // registro(s) excluído(s) com sucesso".
                    return result + " registro(s) excluído(s) com sucesso";
                }
                else
                {
                    return "Nenhum registro foi excluído.";
                }
            }
            catch (Exception ex)
            {
                throw new BeltaroException("Erro ao excluir registro na tabela 'SCA_STATUS_GARANTIA'." + ex.ToString());
            }
        }

        /// <summary>
        /// Finds the chassis recorded for a service order by matching EMPRESA, REVENDA and NRO_OS,
        /// then following CONTATO into OFI_ATENDIMENTO.
        /// </summary>
        public string ObterNumeroChassi(Int32 empresa, Int32 revenda, string nroOs, System.Data.IDbTransaction transaction = null)
        {
            try
            {
                var query = @"SELECT 
							oa.CHASSI Chassi
							FROM
							OFI_ATENDIMENTO oa
							INNER JOIN OFI_ORDEM_SERVICO oos ON (oos.EMPRESA = oa.EMPRESA AND 
																 oos.REVENDA = oa.REVENDA AND
																 oos.CONTATO = oa.CONTATO)  
						WHERE
								oos.EMPRESA = :Empresa AND 
								oos.REVENDA = :Revenda AND 
								oos.NRO_OS = :NroOs";

                // A null result is treated as an unknown service order.
                string retorno = DbContext.Obter<string>(query, new { Empresa = empresa, Revenda = revenda, NroOs = nroOs }, transaction);
                if (retorno != null)
                {
                    return retorno;
                }
                else
                {
                    throw new BeltaroException("Número da O.S. não registrada no Sistema. ");
                }
            }
            catch (Exception)
            {
                // This catch also traps the exception thrown just above and any database error, so
                // callers get the same message whether the order is missing or the query failed.
                throw new BeltaroException("Número da O.S. não registrada no Sistema. ");
            }
        }
    }
}
