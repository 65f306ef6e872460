/*
 * Reads, inserts and updates GER_APROVACAO_ITEM rows, whose key is EMPRESA, REVENDA, APROVACAO,
 * TIPO and ORDEM. The reads and the update run on the DbContext given to the constructor and
 * accept an optional DbTransaction. The insert is static, runs through Conexao.GetInstance() and
 * passes no transaction, so it does not take part in a transaction the caller holds on the
 * context.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using System.Collections.Generic;
using System.Data.Common;

namespace MelveLin.Geral
{
	namespace Modulos
	{
		public class GerAprovacaoItemModulo : BaseModulo
		{
			public GerAprovacaoItemModulo() : this((IMelveLinDbContext)null)
			{
			}

			public GerAprovacaoItemModulo(IMelveLinDbContext _dbContext) : base(_dbContext)
			{
			}

			/// <summary>
			/// Filters only by company and branch, so the items of all approvals for that pair come
			/// back together.
			/// </summary>
			public List<GerAprovacaoItemModel> ObterListaGerAprovacaoItem(int empresa, int revenda, DbTransaction transaction = null)
			{
				string SQL = "SELECT EMPRESA Empresa,\n\t\t\t\t\tREVENDA Revenda,\n\t\t\t\t\tAPROVACAO Aprovacao,\n\t\t\t\t\tTIPO Tipo,\n\t\t\t\t\tORDEM Ordem,\n\t\t\t\t\tCONTATO Contato,\n\t\t\t\t\tNRO_SOLICITACAO NroSolicitacao,\n\t\t\t\t\tNRO_LANCAMENTO NroLancamento,\n\t\t\t\t\tNRO_OS NroOs,\n\t\t\t\t\tNRO_LANCAMENTO_OS NroLancamentoOs,\n\t\t\t\t\tCOD_ITEM CodItem,\n\t\t\t\t\tTIPO_SERVICO_OS TipoServicoOs,\n\t\t\t\t\tPER_DESCONTO PerDesconto,\n\t\t\t\t\tVAL_UNITARIO ValUnitario,\n\t\t\t\t\tQUANTIDADE Quantidade FROM GER_APROVACAO_ITEM  WHERE EMPRESA = :empresa AND REVENDA = :revenda ";

				return base.DbContext.ObterLista<GerAprovacaoItemModel>(SQL, new
				{
					empresa,
					revenda
				}, transaction, true);
			}

			/// <summary>
			/// All five key columns must be set on the identifier, because each one is matched with
			/// AND.
			/// </summary>
			public GerAprovacaoItemModel ObterRegistroGerAprovacaoItem(GerAprovacaoItemBaseModel identificadorRegistro, DbTransaction transaction = null)
			{
				string SQL = "SELECT EMPRESA Empresa,\n\t\t\t\t\tREVENDA Revenda,\n\t\t\t\t\tAPROVACAO Aprovacao,\n\t\t\t\t\tTIPO Tipo,\n\t\t\t\t\tORDEM Ordem,\n\t\t\t\t\tCONTATO Contato,\n\t\t\t\t\tNRO_SOLICITACAO NroSolicitacao,\n\t\t\t\t\tNRO_LANCAMENTO NroLancamento,\n\t\t\t\t\tNRO_OS NroOs,\n\t\t\t\t\tNRO_LANCAMENTO_OS NroLancamentoOs,\n\t\t\t\t\tCOD_ITEM CodItem,\n\t\t\t\t\tTIPO_SERVICO_OS TipoServicoOs,\n\t\t\t\t\tPER_DESCONTO PerDesconto,\n\t\t\t\t\tVAL_UNITARIO ValUnitario,\n\t\t\t\t\tQUANTIDADE Quantidade FROM GER_APROVACAO_ITEM WHERE EMPRESA = :Empresa\n\t\t\t\t\tAND REVENDA = :Revenda\n\t\t\t\t\tAND APROVACAO = :Aprovacao\n\t\t\t\t\tAND TIPO = :Tipo\n\t\t\t\t\tAND ORDEM = :Ordem";

				return base.DbContext.Obter<GerAprovacaoItemModel>(SQL, identificadorRegistro, transaction);
			}

			/// <summary>
			/// Static and returns nothing: the affected row count is not checked, and any database
			/// error goes straight to the caller. Every column, including the key, comes from the
			/// matching property of registro.
			/// </summary>
			public static void CriaRegistroGerAprovacaoItem(GerAprovacaoItemModel registro)
			{
				string SQL = "INSERT INTO GER_APROVACAO_ITEM (EMPRESA,\n\t\t\t\t\tREVENDA,\n\t\t\t\t\tAPROVACAO,\n\t\t\t\t\tTIPO,\n\t\t\t\t\tORDEM,\n\t\t\t\t\tCONTATO,\n\t\t\t\t\tNRO_SOLICITACAO,\n\t\t\t\t\tNRO_LANCAMENTO,\n\t\t\t\t\tNRO_OS,\n\t\t\t\t\tNRO_LANCAMENTO_OS,\n\t\t\t\t\tCOD_ITEM,\n\t\t\t\t\tTIPO_SERVICO_OS,\n\t\t\t\t\tPER_DESCONTO,\n\t\t\t\t\tVAL_UNITARIO,\n\t\t\t\t\tQUANTIDADE) VALUES (:Empresa,\n\t\t\t\t\t:Revenda,\n\t\t\t\t\t:Aprovacao,\n\t\t\t\t\t:Tipo,\n\t\t\t\t\t:Ordem,\n\t\t\t\t\t:Contato,\n\t\t\t\t\t:NroSolicitacao,\n\t\t\t\t\t:NroLancamento,\n\t\t\t\t\t:NroOs,\n\t\t\t\t\t:NroLancamentoOs,\n\t\t\t\t\t:CodItem,\n\t\t\t\t\t:TipoServicoOs,\n\t\t\t\t\t:PerDesconto,\n\t\t\t\t\t:ValUnitario,\n\t\t\t\t\t:Quantidade)";

				Conexao.GetInstance().Execute(SQL, registro);
			}

			public string AlteraRegistroGerAprovacaoItem(GerAprovacaoItemModel registro, GerAprovacaoItemBaseModel identificadorRegistro, DbTransaction transaction = null)
			{
				string ret;
				// The key columns are also in the SET list, so an item can be renumbered or moved
				// to another approval. The Original* placeholders, filled from
				// identificadorRegistro through GerAprovacaoItemUpdateModel, locate the row as it
				// was.
				string SQL = "UPDATE GER_APROVACAO_ITEM SET EMPRESA = :Empresa,\n\t\t\t\t\tREVENDA = :Revenda,\n\t\t\t\t\tAPROVACAO = :Aprovacao,\n\t\t\t\t\tTIPO = :Tipo,\n\t\t\t\t\tORDEM = :Ordem,\n\t\t\t\t\tCONTATO = :Contato,\n\t\t\t\t\tNRO_SOLICITACAO = :NroSolicitacao,\n\t\t\t\t\tNRO_LANCAMENTO = :NroLancamento,\n\t\t\t\t\tNRO_OS = :NroOs,\n\t\t\t\t\tNRO_LANCAMENTO_OS = :NroLancamentoOs,\n\t\t\t\t\tCOD_ITEM = :CodItem,\n\t\t\t\t\tTIPO_SERVICO_OS = :TipoServicoOs,\n\t\t\t\t\tPER_DESCONTO = :PerDesconto,\n\t\t\t\t\tVAL_UNITARIO = :ValUnitario,\n\t\t\t\t\tQUANTIDADE = :Quantidade WHERE EMPRESA = :OriginalEmpresa\n\t\t\t\t\tAND REVENDA = :OriginalRevenda\n\t\t\t\t\tAND APROVACAO = :OriginalAprovacao\n\t\t\t\t\tAND TIPO = :OriginalTipo\n\t\t\t\t\tAND ORDEM = :OriginalOrdem";
				// There is no try/catch, so failures reach the caller unwrapped, unlike the
				// BeltaroException wrapping in GerAlertaUsuarioModulo. Zero matched rows returns a
				// message instead of failing.
				if (base.DbContext.Execute(SQL, new GerAprovacaoItemUpdateModel(registro, identificadorRegistro), transaction: transaction) > 0)
				{
					ret = "Registro atualizado com sucesso";
				}
				else
				{
					ret = "Nenhum registro foi atualizado";
				}

				return ret;
			}
		}
	}
}
