/*
 * Reads and writes rows of the FAT_PROCESSO_DESPESA table through the inherited DbContext. Each
 * method has its own SQL text, and the named :parameters are bound from a model instance or an
 * anonymous object. The single-read, update and delete methods find a row by EMPRESA, REVENDA and
 * NRO_PROCESSO. Every write returns a Portuguese status text instead of a count or flag. Most
 * methods pass an optional IDbTransaction straight through, so several calls can share one
 * transaction that the caller opens.
 */
using System.Data;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.ExceptionManager;
using System.Collections.Generic;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Interfaces;

namespace MelveLin.Faturamento.Modulo
{
    public class FatProcessoDespesaModulo : BaseModulo
    {
		private const string getSelectString = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						NRO_PROCESSO NroProcesso,
						DTA_EMISSAO DtaEmissao,
						DESCRICAO Descricao,
						VAL_PROCESSO ValProcesso,
						SITUACAO Situacao,
						USUARIO Usuario,
						DTA_OCORRENCIA DtaOcorrencia,
						DEPARTAMENTO Departamento,
						USUARIO_AUTORIZANTE UsuarioAutorizante,
						VALOR_FATURADO ValorFaturado,
						NRO_OS NroOs,
						SERVICO Servico,
						MAODEOBRA Maodeobra,
						CLIENTE Cliente,
						ORDEM_COMPRA OrdemCompra,
						CONVENIO Convenio,
						ORIGEM Origem,
						VERIFICA_TRIAGEM VerificaTriagem,
						VERIFICA_LANCAMENTO VerificaLancamento";

		public FatProcessoDespesaModulo() : this(null) { }

		public FatProcessoDespesaModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

		/// <summary>
		/// Returns every process for one empresa and revenda pair, whatever its SITUACAO. The
		/// column aliases match the model's property names, so each column fills the property of
		/// the same name.
		/// </summary>
		public List<FatProcessoDespesaModel> ObterListaFatProcessoDespesa(int empresa, int revenda, IDbTransaction transaction = null)
		{
			var sql = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						NRO_PROCESSO NroProcesso,
						DTA_EMISSAO DtaEmissao,
						DESCRICAO Descricao,
						VAL_PROCESSO ValProcesso,
						SITUACAO Situacao,
						USUARIO Usuario,
						DTA_OCORRENCIA DtaOcorrencia,
						DEPARTAMENTO Departamento,
						USUARIO_AUTORIZANTE UsuarioAutorizante,
						VALOR_FATURADO ValorFaturado,
						NRO_OS NroOs,
						SERVICO Servico,
						MAODEOBRA Maodeobra,
						CLIENTE Cliente,
						ORDEM_COMPRA OrdemCompra,
						CONVENIO Convenio,
						ORIGEM Origem,
						VERIFICA_TRIAGEM VerificaTriagem,
						VERIFICA_LANCAMENTO VerificaLancamento
					FROM FAT_PROCESSO_DESPESA
						 WHERE EMPRESA = :empresa AND REVENDA = :revenda ";

			// The anonymous object's property names empresa and revenda supply the :empresa and
			// :revenda parameters.
			return DbContext.ObterLista<FatProcessoDespesaModel>(sql, new { empresa, revenda }, transaction);
		}

		public FatProcessoDespesaModel ObterRegistroFatProcessoDespesa(FatProcessoDespesaBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			var sql = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						NRO_PROCESSO NroProcesso,
						DTA_EMISSAO DtaEmissao,
						DESCRICAO Descricao,
						VAL_PROCESSO ValProcesso,
						SITUACAO Situacao,
						USUARIO Usuario,
						DTA_OCORRENCIA DtaOcorrencia,
						DEPARTAMENTO Departamento,
						USUARIO_AUTORIZANTE UsuarioAutorizante,
						VALOR_FATURADO ValorFaturado,
						NRO_OS NroOs,
						SERVICO Servico,
						MAODEOBRA Maodeobra,
						CLIENTE Cliente,
						ORDEM_COMPRA OrdemCompra,
						CONVENIO Convenio,
						ORIGEM Origem,
						VERIFICA_TRIAGEM VerificaTriagem,
						VERIFICA_LANCAMENTO VerificaLancamento
					FROM FAT_PROCESSO_DESPESA 
					WHERE 
						EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND NRO_PROCESSO = :NroProcesso";

			// Only the key properties Empresa, Revenda and NroProcesso of identificadorRegistro
			// are bound, so the base model is enough to locate the row.
			return DbContext.Obter<FatProcessoDespesaModel>(sql, identificadorRegistro, transaction);
		}

		public string CriaRegistroFatProcessoDespesa(FatProcessoDespesaModel registro, IDbTransaction transaction = null)
		{
			var sql = @"INSERT INTO FAT_PROCESSO_DESPESA (
					EMPRESA,
					REVENDA,
					NRO_PROCESSO,
					DTA_EMISSAO,
					DESCRICAO,
					VAL_PROCESSO,
					SITUACAO,
					USUARIO,
					DTA_OCORRENCIA,
					DEPARTAMENTO,
					USUARIO_AUTORIZANTE,
					VALOR_FATURADO,
					NRO_OS,
					SERVICO,
					MAODEOBRA,
					CLIENTE,
					ORDEM_COMPRA,
					CONVENIO,
					ORIGEM,
					VERIFICA_TRIAGEM,
					VERIFICA_LANCAMENTO)
					VALUES (
					:Empresa,
					:Revenda,
					:NroProcesso,
					:DtaEmissao,
					:Descricao,
					:ValProcesso,
					:Situacao,
					:Usuario,
					:DtaOcorrencia,
					:Departamento,
					:UsuarioAutorizante,
					:ValorFaturado,
					:NroOs,
					:Servico,
					:Maodeobra,
					:Cliente,
					:OrdemCompra,
					:Convenio,
					:Origem,
					:VerificaTriagem,
					:VerificaLancamento)";

            // The affected-row count chooses the message: 1 gives the success text and 0 gives the
            // 'nothing written' text. Insert errors are not caught here and reach the caller
            // unchanged.
            if (DbContext.Execute(sql, registro, transaction) > 0)
                return "Registro gravado com sucesso";

            return "Nenhum registro foi gravado";
        }

		public string AlteraRegistroFatProcessoDespesa(FatProcessoDespesaModel registro, FatProcessoDespesaBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			// Every column is overwritten from registro, key columns included. The WHERE clause
			// finds the row by the Original* values, so one statement can also move a record to a
			// new key.
			var sql = @"UPDATE FAT_PROCESSO_DESPESA SET 
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						NRO_PROCESSO = :NroProcesso,
						DTA_EMISSAO = :DtaEmissao,
						DESCRICAO = :Descricao,
						VAL_PROCESSO = :ValProcesso,
						SITUACAO = :Situacao,
						USUARIO = :Usuario,
						DTA_OCORRENCIA = :DtaOcorrencia,
						DEPARTAMENTO = :Departamento,
						USUARIO_AUTORIZANTE = :UsuarioAutorizante,
						VALOR_FATURADO = :ValorFaturado,
						NRO_OS = :NroOs,
						SERVICO = :Servico,
						MAODEOBRA = :Maodeobra,
						CLIENTE = :Cliente,
						ORDEM_COMPRA = :OrdemCompra,
						CONVENIO = :Convenio,
						ORIGEM = :Origem,
						VERIFICA_TRIAGEM = :VerificaTriagem,
						VERIFICA_LANCAMENTO = :VerificaLancamento
					WHERE
						EMPRESA = :OriginalEmpresa
					AND REVENDA = :OriginalRevenda
					AND NRO_PROCESSO = :OriginalNroProcesso";

            try
            {
                // FatProcessoDespesaUpdateModel merges both arguments into one parameter object.
                // The SQL needs the new values under the plain names and the old key under
                // OriginalEmpresa, OriginalRevenda and OriginalNroProcesso.
                if (DbContext.Execute(sql, new FatProcessoDespesaUpdateModel(registro, identificadorRegistro), transaction) > 0)
                    return "Registro atualizado com sucesso";

                return "Nenhum registro foi atualizado";
            }
            catch (System.Exception ex)
            {
                // Any failure is rethrown as BeltaroException, with the original exception's full
                // text appended to the fixed message.
                throw new BeltaroException("Erro ao atualizar registro na tabela 'FAT_PROCESSO_DESPESA'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString());
            }
        }

		public string ExcluiRegistroFatProcessoDespesa(int Empresa, int Revenda, int NroProcesso, IDbTransaction transaction = null)
		{
			var sql = @"DELETE FROM FAT_PROCESSO_DESPESA WHERE EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND NRO_PROCESSO = :NroProcesso";

            try
            {
                // The new FatProcessoDespesaModel only carries the three key properties that the
                // DELETE binds; this SQL reads none of its other properties.
                var result = DbContext.Execute(sql, new FatProcessoDespesaModel() { Empresa = Empresa, Revenda = Revenda, NroProcesso = NroProcesso }, transaction);

                // The count goes into the message, so result 1 gives '1 registro(s) excluído(s)
                // com sucesso'. A key that matches nothing gives 0 and the 'nothing excluded'
                // text, not an error.
                if (result > 0)
                    return result.ToString() + " registro(s) excluído(s) com sucesso";

                return "Nenhum registro foi excluído.";
            }
            catch (System.Exception ex)
            {
                throw new BeltaroException("Erro ao excluir registro na tabela 'FAT_PROCESSO_DESPESA'." + ex.ToString());
            }
        }

        /// <summary>
        /// Lists the processes of one service order and maodeobra value whose SITUACAO is 'A' or
        /// 'E'. Rows moved to 'E' by AlteraDtaESituacaoFatProcessoDespesa therefore still appear
        /// here. No transaction is passed to ObterLista.
        /// </summary>
        public List<FatProcessoDespesaModel> RetornaProcessoDespesaPorMaoDeObra(int empresa,
                                                                                int revenda,
                                                                                string maodeobra,
                                                                                int nroOs)
        {
            return DbContext.ObterLista<FatProcessoDespesaModel>(@" SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						NRO_PROCESSO NroProcesso,
						DTA_EMISSAO DtaEmissao,
						DESCRICAO Descricao,
						VAL_PROCESSO ValProcesso,
						SITUACAO Situacao,
						USUARIO Usuario,
						DTA_OCORRENCIA DtaOcorrencia,
						DEPARTAMENTO Departamento,
						USUARIO_AUTORIZANTE UsuarioAutorizante,
						VALOR_FATURADO ValorFaturado,
						NRO_OS NroOs,
						SERVICO Servico,
						MAODEOBRA Maodeobra,
						CLIENTE Cliente,
						ORDEM_COMPRA OrdemCompra,
						CONVENIO Convenio,
						ORIGEM Origem,
						VERIFICA_TRIAGEM VerificaTriagem,
						VERIFICA_LANCAMENTO VerificaLancamento
										FROM FAT_PROCESSO_DESPESA	
                                     where EMPRESA = :empresa
                                       and REVENDA = :revenda
                                       and (Situacao  = 'A' OR Situacao  = 'E')
                                     and   maodeobra  = :maodeobra
                                       and NRO_OS  = :nroOs ", new { empresa, revenda, maodeobra, nroOs });
        }

        public string AlteraDtaESituacaoFatProcessoDespesa(int empresa, int revenda, int nroOs, IDbTransaction transaction = null)
        {
            // Moves every 'A' row of one service order to 'E' and stamps DTA_OCORRENCIA with
            // today's date. Rows already in 'E' keep their earlier date. Example: if NRO_OS 500
            // has rows in A, A and E, two rows change and the success text comes back. Calling
            // again matches no row and returns the 'nothing updated' text.
            var sql = @"UPDATE FAT_PROCESSO_DESPESA SET 
						SITUACAO = 'E',
						DTA_OCORRENCIA = :dtaOcorrencia
					WHERE
						EMPRESA = :empresa
					AND REVENDA = :revenda
					AND SITUACAO = 'A'
					AND NRO_OS = :nroOs";

            try
            {
                // DateTime.Now.Date uses the local clock and drops the time of day, so every call
                // on the same day writes the same value.
                if (DbContext.Execute(sql, new { empresa, revenda, nroOs, dtaOcorrencia = System.DateTime.Now.Date}, transaction) > 0)
                    return "Registro atualizado com sucesso";

                return "Nenhum registro foi atualizado";
            }
            catch (System.Exception ex)
            {
                throw new BeltaroException("Erro ao atualizar registro na tabela 'FAT_PROCESSO_DESPESA'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString());
            }
        }
    }
}
