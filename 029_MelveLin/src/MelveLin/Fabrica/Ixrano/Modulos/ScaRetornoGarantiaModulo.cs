/*
 * Reads and writes rows of the SCA_RETORNO_GARANTIA table through the shared DbContext inherited
 * from BaseModulo, using one hand-written SQL statement per method. Every method takes an optional
 * transaction that is handed straight to DbContext, so several calls can share one unit of work
 * when the caller passes the same transaction. Parameters use the colon prefix and are bound from
 * properties of the same name on the object passed in. Writes report their outcome as a Portuguese
 * message string instead of a count, and only the update and delete wrap database errors in
 * BeltaroException with code 412.
 */
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;

namespace MelveLin.Fabrica.Ixrano.Modulos
{
    /// <summary>
    /// ScaRetornoGarantia, Modulo (Módulo) responsável pelas ações de banco de dados para
    /// o registro 'ScaRetornoGarantiaModel' (Tabela SCA_RETORNO_GARANTIA)
    /// </summary>
    public class ScaRetornoGarantiaModulo : BaseModulo
    {
        /// <summary>
        /// Construtor padrão para criar instancias de 'ScaRetornoGarantia'
        /// </summary>
        public ScaRetornoGarantiaModulo() : this(default) { }

        /// <summary>
        /// Construtor que recebe conexão 'DbContext' para uso interno (em transaction)
        /// </summary>
        /// <param name="dbContext"></param>
        public ScaRetornoGarantiaModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        /// <summary>
        /// Retorna IEnumerable de todos os registros na tabela 'SCA_RETORNO_GARANTIA'
        /// </summary>
        public List<ScaRetornoGarantiaModel> ObterListaScaRetornoGarantia(System.Data.IDbTransaction transaction = null)
        {
            // Each column is aliased to the model property name it fills. The same 38-column list
            // is repeated in the other two SELECTs, and the columns also appear in the INSERT and
            // UPDATE, so a new or renamed column must be changed in all five statements.
            string sql = @"SELECT 
						ID_RETORNO_GARANTIA IdRetornoGarantia,
						EMPRESA Empresa,
						REVENDA Revenda,
						NRO_RR_MATRIZ NroRrMatriz,
						ANO_MATRIZ AnoMatriz,
						EMPRESA_FILIAL EmpresaFilial,
						REVENDA_FILIAL RevendaFilial,
						NRO_RR_REVENDA NroRrRevenda,
						ANO_REVENDA AnoRevenda,
						TIPO_PRODUTO TipoProduto,
						CHASSI Chassi,
						MOTOR Motor,
						COD_NATUREZA_GARANTIA CodNaturezaGarantia,
						NRO_OS NroOs,
						DTA_ENCERRAMENTO DtaEncerramento,
						DTA_RECEBIMENTO DtaRecebimento,
						SITUACAO Situacao,
						COD_RETORNO CodRetorno,
						TIPO_NOTA TipoNota,
						DTA_NOTA DtaNota,
						NUMERO_NOTA_FISCAL NumeroNotaFiscal,
						ADICIONAL Adicional,
						RECONSIDERACAO Reconsideracao,
						QTD_GUINCHO_RECLAMADA QtdGuinchoReclamada,
						QTD_GUINCHO_APROVADA QtdGuinchoAprovada,
						QTD_PICKUP_RECLAMADA QtdPickupReclamada,
						QTD_PICKUP_APROVADA QtdPickupAprovada,
						VLR_GUINCHO_RECLAMADA VlrGuinchoReclamada,
						VLR_GUINCHO_APROVADA VlrGuinchoAprovada,
						VLR_PICKUP_RECLAMADA VlrPickupReclamada,
						VLR_PICKUP_APROVADA VlrPickupAprovada,
						VLR_ICMS_RECLAMADA VlrIcmsReclamada,
						VLR_ICMS_APROVADA VlrIcmsAprovada,
						VLR_TOTAL_RECLAMADA VlrTotalReclamada,
						VLR_TOTAL_APROVADA VlrTotalAprovada,
						MOTIVO_RECLAMACAO MotivoReclamacao,
						OBS_FORMULARIO ObsFormulario,
						OBS_TECNICA ObsTecnica
					FROM SCA_RETORNO_GARANTIA";

            // The query has no placeholders, so an empty anonymous object is passed as the
            // parameter set, and every row of the table is returned with no filter or ordering.
            return DbContext.ObterLista<ScaRetornoGarantiaModel>(sql, new { }, transaction);
        }

        /// <summary>
        /// Obtem registro da tabela 'SCA_RETORNO_GARANTIA' baseado no modelo recebido
        /// </summary>
        /// <param name="identificadorRegistro"></param>
        public ScaRetornoGarantiaModel ObterRegistroScaRetornoGarantia(ScaRetornoGarantiaBaseModel identificadorRegistro, System.Data.IDbTransaction transaction = null)
        {
            // Same column list as the full listing, narrowed to the single key column
            // ID_RETORNO_GARANTIA.
            string sql = @"SELECT 
						ID_RETORNO_GARANTIA IdRetornoGarantia,
						EMPRESA Empresa,
						REVENDA Revenda,
						NRO_RR_MATRIZ NroRrMatriz,
						ANO_MATRIZ AnoMatriz,
						EMPRESA_FILIAL EmpresaFilial,
						REVENDA_FILIAL RevendaFilial,
						NRO_RR_REVENDA NroRrRevenda,
						ANO_REVENDA AnoRevenda,
						TIPO_PRODUTO TipoProduto,
						CHASSI Chassi,
						MOTOR Motor,
						COD_NATUREZA_GARANTIA CodNaturezaGarantia,
						NRO_OS NroOs,
						DTA_ENCERRAMENTO DtaEncerramento,
						DTA_RECEBIMENTO DtaRecebimento,
						SITUACAO Situacao,
						COD_RETORNO CodRetorno,
						TIPO_NOTA TipoNota,
						DTA_NOTA DtaNota,
						NUMERO_NOTA_FISCAL NumeroNotaFiscal,
						ADICIONAL Adicional,
						RECONSIDERACAO Reconsideracao,
						QTD_GUINCHO_RECLAMADA QtdGuinchoReclamada,
						QTD_GUINCHO_APROVADA QtdGuinchoAprovada,
						QTD_PICKUP_RECLAMADA QtdPickupReclamada,
						QTD_PICKUP_APROVADA QtdPickupAprovada,
						VLR_GUINCHO_RECLAMADA VlrGuinchoReclamada,
						VLR_GUINCHO_APROVADA VlrGuinchoAprovada,
						VLR_PICKUP_RECLAMADA VlrPickupReclamada,
						VLR_PICKUP_APROVADA VlrPickupAprovada,
						VLR_ICMS_RECLAMADA VlrIcmsReclamada,
						VLR_ICMS_APROVADA VlrIcmsAprovada,
						VLR_TOTAL_RECLAMADA VlrTotalReclamada,
						VLR_TOTAL_APROVADA VlrTotalAprovada,
						MOTIVO_RECLAMACAO MotivoReclamacao,
						OBS_FORMULARIO ObsFormulario,
						OBS_TECNICA ObsTecnica
					FROM SCA_RETORNO_GARANTIA 
					WHERE 
						ID_RETORNO_GARANTIA = :IdRetornoGarantia";

            // The :IdRetornoGarantia placeholder is bound from the IdRetornoGarantia property of
            // identificadorRegistro, so that property must be set before the call.
            return DbContext.Obter<ScaRetornoGarantiaModel>(sql, identificadorRegistro, transaction);
        }

        /// <summary>
        /// Cria registro na tabela 'SCA_RETORNO_GARANTIA'
        /// </summary>
        /// <param name="registro"></param>
        public string CriaRegistroScaRetornoGarantia(ScaRetornoGarantiaModel registro, System.Data.IDbTransaction transaction = null)
        {
            // ID_RETORNO_GARANTIA is supplied as a parameter like any other column, so the
            // statement does not generate the key itself. The caller must set
            // registro.IdRetornoGarantia before inserting.
            string sql = @"INSERT INTO SCA_RETORNO_GARANTIA (
					ID_RETORNO_GARANTIA,
					EMPRESA,
					REVENDA,
					NRO_RR_MATRIZ,
					ANO_MATRIZ,
					EMPRESA_FILIAL,
					REVENDA_FILIAL,
					NRO_RR_REVENDA,
					ANO_REVENDA,
					TIPO_PRODUTO,
					CHASSI,
					MOTOR,
					COD_NATUREZA_GARANTIA,
					NRO_OS,
					DTA_ENCERRAMENTO,
					DTA_RECEBIMENTO,
					SITUACAO,
					COD_RETORNO,
					TIPO_NOTA,
					DTA_NOTA,
					NUMERO_NOTA_FISCAL,
					ADICIONAL,
					RECONSIDERACAO,
					QTD_GUINCHO_RECLAMADA,
					QTD_GUINCHO_APROVADA,
					QTD_PICKUP_RECLAMADA,
					QTD_PICKUP_APROVADA,
					VLR_GUINCHO_RECLAMADA,
					VLR_GUINCHO_APROVADA,
					VLR_PICKUP_RECLAMADA,
					VLR_PICKUP_APROVADA,
					VLR_ICMS_RECLAMADA,
					VLR_ICMS_APROVADA,
					VLR_TOTAL_RECLAMADA,
					VLR_TOTAL_APROVADA,
					MOTIVO_RECLAMACAO,
					OBS_FORMULARIO,
					OBS_TECNICA)
					VALUES (
					:IdRetornoGarantia,
					:Empresa,
					:Revenda,
					:NroRrMatriz,
					:AnoMatriz,
					:EmpresaFilial,
					:RevendaFilial,
					:NroRrRevenda,
					:AnoRevenda,
					:TipoProduto,
					:Chassi,
					:Motor,
					:CodNaturezaGarantia,
					:NroOs,
					:DtaEncerramento,
					:DtaRecebimento,
					:Situacao,
					:CodRetorno,
					:TipoNota,
					:DtaNota,
					:NumeroNotaFiscal,
					:Adicional,
					:Reconsideracao,
					:QtdGuinchoReclamada,
					:QtdGuinchoAprovada,
					:QtdPickupReclamada,
					:QtdPickupAprovada,
					:VlrGuinchoReclamada,
					:VlrGuinchoAprovada,
					:VlrPickupReclamada,
					:VlrPickupAprovada,
					:VlrIcmsReclamada,
					:VlrIcmsAprovada,
					:VlrTotalReclamada,
					:VlrTotalAprovada,
					:MotivoReclamacao,
					:ObsFormulario,
					:ObsTecnica)";

            // Execute returns the number of affected rows. This call has no try/catch, unlike the
            // update and delete, so any database error reaches the caller in its original form.
            int linhasAfetadas = DbContext.Execute(sql, registro, transaction);

            // A single-row INSERT that succeeds gives 1, which takes the success branch.
            if (linhasAfetadas > 0)
            {
                return $"Registro gravado com sucesso";
            }

            // A zero count gives a message rather than an exception, so callers that need to know
            // the outcome must compare the returned text.
            return $"Nenhum registro foi gravado";
        }

        /// <summary>
        /// Atualiza registro na tabela 'SCA_RETORNO_GARANTIA'
        /// </summary>
        /// <param name="registro"></param>
        public string AlteraRegistroScaRetornoGarantia(ScaRetornoGarantiaModel registro, ScaRetornoGarantiaBaseModel identificadorRegistro, System.Data.IDbTransaction transaction = null)
        {
            // The SET list includes ID_RETORNO_GARANTIA itself, and the row is chosen by the
            // separate :OriginalIdRetornoGarantia parameter. The key can therefore be changed in
            // the same statement that locates the row by its current value.
            string sql = @"UPDATE SCA_RETORNO_GARANTIA SET 
						ID_RETORNO_GARANTIA = :IdRetornoGarantia,
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						NRO_RR_MATRIZ = :NroRrMatriz,
						ANO_MATRIZ = :AnoMatriz,
						EMPRESA_FILIAL = :EmpresaFilial,
						REVENDA_FILIAL = :RevendaFilial,
						NRO_RR_REVENDA = :NroRrRevenda,
						ANO_REVENDA = :AnoRevenda,
						TIPO_PRODUTO = :TipoProduto,
						CHASSI = :Chassi,
						MOTOR = :Motor,
						COD_NATUREZA_GARANTIA = :CodNaturezaGarantia,
						NRO_OS = :NroOs,
						DTA_ENCERRAMENTO = :DtaEncerramento,
						DTA_RECEBIMENTO = :DtaRecebimento,
						SITUACAO = :Situacao,
						COD_RETORNO = :CodRetorno,
						TIPO_NOTA = :TipoNota,
						DTA_NOTA = :DtaNota,
						NUMERO_NOTA_FISCAL = :NumeroNotaFiscal,
						ADICIONAL = :Adicional,
						RECONSIDERACAO = :Reconsideracao,
						QTD_GUINCHO_RECLAMADA = :QtdGuinchoReclamada,
						QTD_GUINCHO_APROVADA = :QtdGuinchoAprovada,
						QTD_PICKUP_RECLAMADA = :QtdPickupReclamada,
						QTD_PICKUP_APROVADA = :QtdPickupAprovada,
						VLR_GUINCHO_RECLAMADA = :VlrGuinchoReclamada,
						VLR_GUINCHO_APROVADA = :VlrGuinchoAprovada,
						VLR_PICKUP_RECLAMADA = :VlrPickupReclamada,
						VLR_PICKUP_APROVADA = :VlrPickupAprovada,
						VLR_ICMS_RECLAMADA = :VlrIcmsReclamada,
						VLR_ICMS_APROVADA = :VlrIcmsAprovada,
						VLR_TOTAL_RECLAMADA = :VlrTotalReclamada,
						VLR_TOTAL_APROVADA = :VlrTotalAprovada,
						MOTIVO_RECLAMACAO = :MotivoReclamacao,
						OBS_FORMULARIO = :ObsFormulario,
						OBS_TECNICA = :ObsTecnica
					WHERE
						ID_RETORNO_GARANTIA = :OriginalIdRetornoGarantia";

            // Only this statement and the delete turn database errors into BeltaroException. Reads
            // and the insert let errors pass through unchanged.
            try
            {
                // The parameter object is built from both registro and identificadorRegistro. It
                // must expose every :Name in the statement, including OriginalIdRetornoGarantia,
                // which only this update model carries.
                int linhasAfetadas = DbContext.Execute(sql, new ScaRetornoGarantiaUpdateModel(registro, identificadorRegistro), transaction);

                // For example, an update that matches one existing row returns 1 and takes this
                // branch.
                if (linhasAfetadas > 0)
                {
                    return $"Registro atualizado com sucesso";
                }

                // Reached when no row has the original key. Nothing is changed and no exception is
                // raised.
                return $"Nenhum registro foi atualizado";
            }
            catch (Exception exc)
            {
                // Every failure is rethrown as BeltaroException with code 412. The original
                // exception's full text, including its stack trace, is appended to the message.
                throw new BeltaroException($"Erro ao atualizar registro na tabela 'SCA_RETORNO_GARANTIA'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + exc.ToString(), "", null, 412, "", null);
            }
        }

        /// <summary>
        /// Remove registro na tabela 'SCA_RETORNO_GARANTIA' baseado no código
        /// </summary>
        /// <param name="IdRetornoGarantia"></param>
        public string ExcluiRegistroScaRetornoGarantia(long IdRetornoGarantia, System.Data.IDbTransaction transaction = null)
        {
            // Matches on the key column only. The count in the success message reports however
            // many rows the WHERE clause removed.
            string sql = "DELETE FROM SCA_RETORNO_GARANTIA WHERE ID_RETORNO_GARANTIA = :IdRetornoGarantia";

            // A failure here, for example a foreign-key violation, goes to the catch and is
            // rethrown with code 412.
            try
            {
                // A throwaway model with only IdRetornoGarantia set serves as the parameter
                // carrier, since that is the one placeholder the statement uses.
                int linhasAfetadas = DbContext.Execute(sql, new ScaRetornoGarantiaModel { IdRetornoGarantia = IdRetornoGarantia }, transaction);

                if (linhasAfetadas > 0)
                {
                    // The affected count is concatenated into the text, so one deleted row yields
                    // "1 registro(s) excluído(s) com sucesso".
                    return linhasAfetadas + " registro(s) excluído(s) com sucesso";
                }

                // Deleting a key that does not exist ends here with a message, not an error.
                return $"Nenhum registro foi excluído.";
            }
            catch (Exception exc)
            {
                // Failures, such as a foreign-key violation from dependent rows, are rethrown as
                // BeltaroException with code 412 and the original exception text appended.
                throw new BeltaroException($"Erro ao excluir registro na tabela 'SCA_RETORNO_GARANTIA'." + exc.ToString(), null, 412, "", null);
            }
        }

        /// <summary>
        /// Verifica existencia de registro na tabela 'SCA_RETORNO_GARANTIA' baseado no código
        /// </summary>
        /// <param name="retornoGarantiaRequest"></param>
        public ScaRetornoGarantiaModel ExisteScaRetornoGarantia(ScaRetornoGarantiaExisteRetornoGarantiaRequest retornoGarantiaRequest, System.Data.IDbTransaction transaction = null)
        {
            // Unlike ObterRegistroScaRetornoGarantia, this lookup ignores the key column and
            // matches on five business columns together: EMPRESA, REVENDA, NRO_OS, NRO_RR_MATRIZ
            // and NRO_RR_REVENDA. It returns the whole record, not a yes/no flag.
            string sql = @"SELECT 
						ID_RETORNO_GARANTIA IdRetornoGarantia,
						EMPRESA Empresa,
						REVENDA Revenda,
						NRO_RR_MATRIZ NroRrMatriz,
						ANO_MATRIZ AnoMatriz,
						EMPRESA_FILIAL EmpresaFilial,
						REVENDA_FILIAL RevendaFilial,
						NRO_RR_REVENDA NroRrRevenda,
						ANO_REVENDA AnoRevenda,
						TIPO_PRODUTO TipoProduto,
						CHASSI Chassi,
						MOTOR Motor,
						COD_NATUREZA_GARANTIA CodNaturezaGarantia,
						NRO_OS NroOs,
						DTA_ENCERRAMENTO DtaEncerramento,
						DTA_RECEBIMENTO DtaRecebimento,
						SITUACAO Situacao,
						COD_RETORNO CodRetorno,
						TIPO_NOTA TipoNota,
						DTA_NOTA DtaNota,
						NUMERO_NOTA_FISCAL NumeroNotaFiscal,
						ADICIONAL Adicional,
						RECONSIDERACAO Reconsideracao,
						QTD_GUINCHO_RECLAMADA QtdGuinchoReclamada,
						QTD_GUINCHO_APROVADA QtdGuinchoAprovada,
						QTD_PICKUP_RECLAMADA QtdPickupReclamada,
						QTD_PICKUP_APROVADA QtdPickupAprovada,
						VLR_GUINCHO_RECLAMADA VlrGuinchoReclamada,
						VLR_GUINCHO_APROVADA VlrGuinchoAprovada,
						VLR_PICKUP_RECLAMADA VlrPickupReclamada,
						VLR_PICKUP_APROVADA VlrPickupAprovada,
						VLR_ICMS_RECLAMADA VlrIcmsReclamada,
						VLR_ICMS_APROVADA VlrIcmsAprovada,
						VLR_TOTAL_RECLAMADA VlrTotalReclamada,
						VLR_TOTAL_APROVADA VlrTotalAprovada,
						MOTIVO_RECLAMACAO MotivoReclamacao,
						OBS_FORMULARIO ObsFormulario,
						OBS_TECNICA ObsTecnica
					FROM SCA_RETORNO_GARANTIA 
					WHERE 
						EMPRESA = :Empresa AND REVENDA = :Revenda AND NRO_OS = :NroOs AND NRO_RR_MATRIZ = :NroRrMatriz AND NRO_RR_REVENDA = :NroRrRevenda";

            // The five placeholders are bound from the request's Empresa, Revenda, NroOs,
            // NroRrMatriz and NroRrRevenda properties, so all five must be filled for a match.
            return DbContext.Obter<ScaRetornoGarantiaModel>(sql, retornoGarantiaRequest, transaction);
        }
    }
}
