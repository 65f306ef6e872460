/*
 * Reads, updates and inserts rows of OFI_REQUISICAO_SERVTERC through the inherited DbContext, each
 * row identified by empresa, revenda and requisition number. The update binds the new values and
 * the row's original key together, so the key columns themselves can be rewritten. The insert
 * takes its number from ProximoNumeroRequisicao when the caller leaves it at zero. Both write
 * methods accept an optional transaction, which they hand straight to DbContext.
 */
using MelveLin.DTO.Models.Oficina;
using System;
using MelveLin.ExceptionManager;
using System.Diagnostics;
using System.Data;
using MelveLin.Infra.Modulos;

namespace MelveLin.Oficina.Modulo
{
    public class OfiRequisicaoServtercModulo : BaseModulo
    {
        #region Consulta

        /// <summary>
        /// Fetches one row by its three-part key. Each column is aliased onto the model property
        /// with the matching name, for example NRO_REQUISICAO_SERV onto NroRequisicaoServ, so that
        /// Obter can map it.
        /// </summary>
        public OfiRequisicaoServtercModel ObterRegistroOfiRequisicaoServterc(int empresa,
                                                                                int revenda,
                                                                                int nroRequisicaoServterc)
        {
            string sql = $@"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						NRO_REQUISICAO_SERV NroRequisicaoServ,
						FORNECEDOR Fornecedor,
						NRO_OS NroOs,
						NRO_LANCAMENTO NroLancamento,
						SERVICO_SOLICITADO ServicoSolicitado,
						VALOR Valor,
						SITUACAO Situacao,
						USUARIO_SOLICITANTE UsuarioSolicitante,
						DATA_SOLICITACAO DataSolicitacao,
						OBS_SOLICITANTE ObsSolicitante,
						USUARIO_APROVADOR UsuarioAprovador,
						DATA_RESPOTA_APROVADOR DataRespotaAprovador,
						OBS_APROVADOR ObsAprovador,
						CONTATO_NF ContatoNf,
						DATA_NOTA_SERVICO DataNotaServico,
						VALOR_CUSTO ValorCusto,
						USUARIO_REABRIU_REQAPR UsuarioReabriuReqapr,
						DATA_REABRIU_REQAPR DataReabriuReqapr
					FROM OFI_REQUISICAO_SERVTERC 
					WHERE 
						EMPRESA = :empresa
					AND REVENDA = :revenda
					AND NRO_REQUISICAO_SERV = :nroRequisicaoServterc";

            return DbContext.Obter<OfiRequisicaoServtercModel>(
                sql,
                new
                {
                    empresa,
                    revenda,
                    nroRequisicaoServterc
                });
        }

        #endregion Consulta

        #region Altera

        /// <summary>
        /// Overwrites every column of the row located by identificadorRegistro, including the key
        /// columns, with the values in registro. Returns a fixed success message when at least one
        /// row changed.
        /// </summary>
        public string AlteraRegistroOfiRequisicaoServterc(OfiRequisicaoServtercModel registro, OfiRequisicaoServtercBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // The plain parameters and the :Original* key parameters are all bound from a single
            // OfiRequisicaoServtercUpdateModel built from registro and identificadorRegistro.
            string sql = $@"UPDATE OFI_REQUISICAO_SERVTERC SET 
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						NRO_REQUISICAO_SERV = :NroRequisicaoServ,
						FORNECEDOR = :Fornecedor,
						NRO_OS = :NroOs,
						NRO_LANCAMENTO = :NroLancamento,
						SERVICO_SOLICITADO = :ServicoSolicitado,
						VALOR = :Valor,
						SITUACAO = :Situacao,
						USUARIO_SOLICITANTE = :UsuarioSolicitante,
						DATA_SOLICITACAO = :DataSolicitacao,
						OBS_SOLICITANTE = :ObsSolicitante,
						USUARIO_APROVADOR = :UsuarioAprovador,
						DATA_RESPOTA_APROVADOR = :DataRespotaAprovador,
						OBS_APROVADOR = :ObsAprovador,
						CONTATO_NF = :ContatoNf,
						DATA_NOTA_SERVICO = :DataNotaServico,
						VALOR_CUSTO = :ValorCusto,
						USUARIO_REABRIU_REQAPR = :UsuarioReabriuReqapr,
						DATA_REABRIU_REQAPR = :DataReabriuReqapr
					WHERE
						EMPRESA = :OriginalEmpresa
					AND REVENDA = :OriginalRevenda
					AND NRO_REQUISICAO_SERV = :OriginalNroRequisicaoServ";

            try
            {
                if (DbContext.Execute(sql, new OfiRequisicaoServtercUpdateModel(registro, identificadorRegistro), transaction) > 0)
                {
                    return "Registro atualizado com sucesso";
                }

                // Zero affected rows means the original key matched nothing. The 412-coded
                // exception raised here is caught by the catch below and wrapped like any other
                // failure.
                throw new BeltaroException("Nenhum registro foi atualizado", null, 412);
            }
            catch (Exception ex)
            {
                // Every failure, including the zero-rows case above, leaves as a BeltaroException
                // that carries the full text of the caught exception and a stack trace with file
                // information.
                throw new BeltaroException(ex, $"Erro ao atualizar registro na tabela 'OFI_REQUISICAO_SERVTERC'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(),
                                            ex.Message, new StackTrace(true));
            }
        }

        #endregion Altera

        #region Criacao

        /// <summary>
        /// Inserts registro and returns its requisition number. A zero number is first replaced by
        /// the next number for its empresa and revenda, and that number is written back into
        /// registro so the insert and the return value agree. A non-zero number is inserted as
        /// given.
        /// </summary>
        public int CriaRegistroOfiRequisicaoServterc(OfiRequisicaoServtercModel registro, IDbTransaction transaction = null)
        {
            if (registro.NroRequisicaoServ == 0)
                registro.NroRequisicaoServ = ProximoNumeroRequisicao(registro.Empresa, registro.Revenda);


            string sql = @"INSERT INTO OFI_REQUISICAO_SERVTERC (
					EMPRESA,
					REVENDA,
					NRO_REQUISICAO_SERV,
					FORNECEDOR,
					NRO_OS,
					NRO_LANCAMENTO,
					SERVICO_SOLICITADO,
					VALOR,
					SITUACAO,
					USUARIO_SOLICITANTE,
					DATA_SOLICITACAO,
					OBS_SOLICITANTE,
					USUARIO_APROVADOR,
					DATA_RESPOTA_APROVADOR,
					OBS_APROVADOR,
					CONTATO_NF,
					DATA_NOTA_SERVICO,
					VALOR_CUSTO,
					USUARIO_REABRIU_REQAPR,
					DATA_REABRIU_REQAPR)
					VALUES (
					:Empresa,
					:Revenda,
					:NroRequisicaoServ,
					:Fornecedor,
					:NroOs,
					:NroLancamento,
					:ServicoSolicitado,
					:Valor,
					:Situacao,
					:UsuarioSolicitante,
					:DataSolicitacao,
					:ObsSolicitante,
					:UsuarioAprovador,
					:DataRespotaAprovador,
					:ObsAprovador,
					:ContatoNf,
					:DataNotaServico,
					:ValorCusto,
					:UsuarioReabriuReqapr,
					:DataReabriuReqapr)";



            // The affected-row count from Execute is not inspected, so the number is returned
            // whenever the insert does not throw.
            DbContext.Execute(sql, registro, transaction);

            return registro.NroRequisicaoServ;
        }
        /// <summary>
        /// Returns one more than the highest requisition number for the empresa and revenda pair,
        /// or 1 when the pair has no rows. With stored numbers 3 and 7, max(7 + 1) gives 8; with no
        /// rows max is null and coalesce gives 1.
        /// </summary>
        public int ProximoNumeroRequisicao(int empresa, int revenda)
        {
            string sql = $@"select coalesce(max(NRO_REQUISICAO_SERV + 1), 1) 
                 from OFI_REQUISICAO_SERVTERC 
                where EMPRESA = :empresa
                  and REVENDA = :revenda ";

            return DbContext.ExecuteScalar<int>(sql,
                new
                {
                    empresa,
                    revenda
                });
        }
        #endregion Criacao

    }
}
