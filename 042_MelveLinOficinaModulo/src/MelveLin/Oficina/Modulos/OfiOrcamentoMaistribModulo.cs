/*
 * Reads, inserts, updates and deletes rows of OFI_ORCAMENTO_MAISTRIB through the DbContext
 * inherited from BaseModulo, each method holding its own SQL with colon-prefixed bind names. The
 * columns EMPRESA, REVENDA, CONTATO, NRO_ORCAMENTO, NRO_LANCAMENTO and NRO_SOLICITACAO act as the
 * key for the single-row read, update and delete. SELECT columns are aliased to the model's
 * property names, and write binds are filled from object properties whose names must match. Each
 * method accepts an optional transaction, and writes return a Portuguese status string chosen from
 * the affected-row count.
 */
using System;
using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Infra;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Utils;
using Dapper;

namespace MelveLin.Oficina.Modulos
{
	public class OfiOrcamentoMaistribModulo : BaseModulo
    {
		/// <summary>
		/// Chains to the other constructor with a null context, leaving BaseModulo to decide what
		/// that means for DbContext.
		/// </summary>
		public OfiOrcamentoMaistribModulo() : this(null)
        {
			 
        }

		public OfiOrcamentoMaistribModulo(IMelveLinDbContext dbContext) : base(dbContext)
		{
		}
		
		/// <summary>
		/// Filters only on EMPRESA and REVENDA, not the full key, so with empresa 1 and revenda 2
		/// every row having those two values is returned whatever its other key columns hold.
		/// </summary>
		public List<OfiOrcamentoMaistribModel> ObterListaOfiOrcamentoMaistrib(int empresa, int revenda, IDbTransaction transaction = null)
		{
			string query = 
					@"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						CONTATO Contato,
						NRO_ORCAMENTO NroOrcamento,
						NRO_LANCAMENTO NroLancamento,
						NRO_SOLICITACAO NroSolicitacao,
						EMPRESA_NOTA_FISCAL_E EmpresaNotaFiscalE,
						REVENDA_NOTA_FISCAL_E RevendaNotaFiscalE,
						NUMERO_NOTA_FISCAL_E NumeroNotaFiscalE,
						SERIE_NOTA_FISCAL_E SerieNotaFiscalE,
						TIPO_TRANSACAO_E TipoTransacaoE,
						CONTADOR_E ContadorE,
						ORDEM_ITEM_NF_E OrdemItemNfE,
						NFE_CHAVE_ACESSO_E NfeChaveAcessoE,
						CODTRIBUTACAO_ITEM_E CodtributacaoItemE,
						CODFISCAL_OPERACAO_E CodfiscalOperacaoE
					FROM OFI_ORCAMENTO_MAISTRIB
						 WHERE EMPRESA = :empresa AND REVENDA = :revenda ";
			// The anonymous object's members empresa and revenda fill the :empresa and :revenda
			// binds by name.
			return DbContext.ObterLista<OfiOrcamentoMaistribModel>(query, new { empresa, revenda }, transaction);
		}

		/// <summary>
		/// identificadorRegistro is passed straight as the parameter object, so its properties
		/// Empresa, Revenda, Contato, NroOrcamento, NroLancamento and NroSolicitacao must supply
		/// all six key binds.
		/// </summary>
		public OfiOrcamentoMaistribModel ObterRegistroOfiOrcamentoMaistrib(OfiOrcamentoMaistribBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			string query = 
					@"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						CONTATO Contato,
						NRO_ORCAMENTO NroOrcamento,
						NRO_LANCAMENTO NroLancamento,
						NRO_SOLICITACAO NroSolicitacao,
						EMPRESA_NOTA_FISCAL_E EmpresaNotaFiscalE,
						REVENDA_NOTA_FISCAL_E RevendaNotaFiscalE,
						NUMERO_NOTA_FISCAL_E NumeroNotaFiscalE,
						SERIE_NOTA_FISCAL_E SerieNotaFiscalE,
						TIPO_TRANSACAO_E TipoTransacaoE,
						CONTADOR_E ContadorE,
						ORDEM_ITEM_NF_E OrdemItemNfE,
						NFE_CHAVE_ACESSO_E NfeChaveAcessoE,
						CODTRIBUTACAO_ITEM_E CodtributacaoItemE,
						CODFISCAL_OPERACAO_E CodfiscalOperacaoE
					FROM OFI_ORCAMENTO_MAISTRIB 
					WHERE 
						EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND CONTATO = :Contato
					AND NRO_ORCAMENTO = :NroOrcamento
					AND NRO_LANCAMENTO = :NroLancamento
					AND NRO_SOLICITACAO = :NroSolicitacao";
			return DbContext.Obter<OfiOrcamentoMaistribModel>(query, identificadorRegistro, transaction);
		}

		/// <summary>
		/// All sixteen columns are bound from registro, so registro must carry a complete key; the
		/// message only reflects whether Execute reported more than zero rows.
		/// </summary>
		public string CriaRegistroOfiOrcamentoMaistrib(OfiOrcamentoMaistribModel registro, IDbTransaction transaction = null)
		{
			string query = 
					@"INSERT INTO OFI_ORCAMENTO_MAISTRIB (
					EMPRESA,
					REVENDA,
					CONTATO,
					NRO_ORCAMENTO,
					NRO_LANCAMENTO,
					NRO_SOLICITACAO,
					EMPRESA_NOTA_FISCAL_E,
					REVENDA_NOTA_FISCAL_E,
					NUMERO_NOTA_FISCAL_E,
					SERIE_NOTA_FISCAL_E,
					TIPO_TRANSACAO_E,
					CONTADOR_E,
					ORDEM_ITEM_NF_E,
					NFE_CHAVE_ACESSO_E,
					CODTRIBUTACAO_ITEM_E,
					CODFISCAL_OPERACAO_E)
					VALUES (
					:Empresa,
					:Revenda,
					:Contato,
					:NroOrcamento,
					:NroLancamento,
					:NroSolicitacao,
					:EmpresaNotaFiscalE,
					:RevendaNotaFiscalE,
					:NumeroNotaFiscalE,
					:SerieNotaFiscalE,
					:TipoTransacaoE,
					:ContadorE,
					:OrdemItemNfE,
					:NfeChaveAcessoE,
					:CodtributacaoItemE,
					:CodfiscalOperacaoE)";

			// Unlike update and delete, this call is not wrapped, so insert errors such as a
			// duplicate key reach the caller as the raw database exception, not as a
			// BeltaroException.
			if (DbContext.Execute(query, registro, transaction) > 0)
				return "Registro gravado com sucesso";
			else
				return "Nenhum registro foi gravado";
		}

		/// <summary>
		/// The SET list also rewrites the key columns, so a row's key can change: the WHERE clause
		/// finds the row through the Original-prefixed binds while the new values come from
		/// registro.
		/// </summary>
		public string AlteraRegistroOfiOrcamentoMaistrib(OfiOrcamentoMaistribModel registro, OfiOrcamentoMaistribBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			string query = 
					@"UPDATE OFI_ORCAMENTO_MAISTRIB SET 
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						CONTATO = :Contato,
						NRO_ORCAMENTO = :NroOrcamento,
						NRO_LANCAMENTO = :NroLancamento,
						NRO_SOLICITACAO = :NroSolicitacao,
						EMPRESA_NOTA_FISCAL_E = :EmpresaNotaFiscalE,
						REVENDA_NOTA_FISCAL_E = :RevendaNotaFiscalE,
						NUMERO_NOTA_FISCAL_E = :NumeroNotaFiscalE,
						SERIE_NOTA_FISCAL_E = :SerieNotaFiscalE,
						TIPO_TRANSACAO_E = :TipoTransacaoE,
						CONTADOR_E = :ContadorE,
						ORDEM_ITEM_NF_E = :OrdemItemNfE,
						NFE_CHAVE_ACESSO_E = :NfeChaveAcessoE,
						CODTRIBUTACAO_ITEM_E = :CodtributacaoItemE,
						CODFISCAL_OPERACAO_E = :CodfiscalOperacaoE
					WHERE
						EMPRESA = :OriginalEmpresa
					AND REVENDA = :OriginalRevenda
					AND CONTATO = :OriginalContato
					AND NRO_ORCAMENTO = :OriginalNroOrcamento
					AND NRO_LANCAMENTO = :OriginalNroLancamento
					AND NRO_SOLICITACAO = :OriginalNroSolicitacao";

			try
			{
				// The update model combines both arguments so one parameter object supplies the
				// plain and the Original-prefixed binds; when nothing matches, the method returns
				// the not-updated message instead of throwing.
				if (DbContext.Execute(query, new OfiOrcamentoMaistribUpdateModel(registro, identificadorRegistro), transaction) > 0)
					return "Registro atualizado com sucesso";
				else
					return "Nenhum registro foi atualizado";
			}
			catch (Exception ex)
			{
				// Any failure is rethrown as BeltaroException with code 412, with the inner
				// exception's full text appended to the message.
				throw new BeltaroException("Erro ao atualizar registro na tabela 'OFI_ORCAMENTO_MAISTRIB'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), "", null, 412, "", null);
			}
		}

		public string ExcluiRegistroOfiOrcamentoMaistrib(int Empresa, int Revenda, long Contato, long NroOrcamento, int NroLancamento, int NroSolicitacao, IDbTransaction transaction = null)
		{
			string query = 
					@"DELETE FROM OFI_ORCAMENTO_MAISTRIB WHERE EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND CONTATO = :Contato
					AND NRO_ORCAMENTO = :NroOrcamento
					AND NRO_LANCAMENTO = :NroLancamento
					AND NRO_SOLICITACAO = :NroSolicitacao";

			try
			{
				// The new model carries only the key values; its other properties stay at their
				// defaults and the DELETE does not read them.
				int rowsAffected = DbContext.Execute(query, new OfiOrcamentoMaistribModel()
					{
						Empresa = Empresa,
						Revenda = Revenda,
						Contato = Contato,
						NroOrcamento = NroOrcamento,
						NroLancamento = NroLancamento,
						NroSolicitacao = NroSolicitacao,
					}, transaction);

				// The count appears in the message, so matching two rows yields "2 registro(s)
				// excluído(s) com sucesso".
				if (rowsAffected > 0)
					return rowsAffected.ToString() + " registro(s) excluído(s) com sucesso";
				else
					return "Nenhum registro foi excluído.";
			}
			catch (Exception ex)
			{
				// This call passes one argument fewer than the update path, so it resolves to a
				// different BeltaroException constructor overload.
				throw new BeltaroException("Erro ao excluir registro na tabela 'OFI_ORCAMENTO_MAISTRIB'." + ex.ToString(), null, 412, "", null);
			}
		}
    }
}
