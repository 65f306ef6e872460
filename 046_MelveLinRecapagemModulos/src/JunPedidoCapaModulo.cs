/*
 * Reads and writes JUN_PEDIDO_CAPA rows. EMPRESA, REVENDA and PEDIDO together select one record in
 * the lookup and in every update, while the list read filters on EMPRESA and REVENDA only. Columns
 * are aliased to PascalCase names on the way out and bound by the same names on the way in, and
 * each method forwards an optional DbTransaction to the inherited DbContext. Besides a whole-row
 * insert and update, three narrow updates each write a single column (STATUS_ENVIO_ALVODOR, NRO_OS
 * or STATUS_PEDIDO_ALVODOR) of an order whose key the caller already knows.
 */
using MelveLin.Infra;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;

namespace MelveLin.Recapagem.Modulos
{
	using System.Collections.Generic;
	using System.Data.Common;
	using System.Diagnostics.CodeAnalysis;
	using MelveLin.DTO.Models.Recapagem;

	/// <summary>
	/// Data-access module for JUN_PEDIDO_CAPA with no fields of its own; every method runs its SQL
	/// through DbContext.
	/// </summary>
	public class JunPedidoCapaModulo : BaseModulo
	{
		/// <summary>
		/// Passes a null context on to BaseModulo through the other constructor.
		/// </summary>
		public JunPedidoCapaModulo() : this(null)
		{ }

		public JunPedidoCapaModulo(IMelveLinDbContext _dbContext) : base(_dbContext)
		{ }

		/// <summary>
		/// Returns every row under the EMPRESA and REVENDA pair, whatever its PEDIDO, with both
		/// values bound from the anonymous object's Empresa and Revenda properties.
		/// </summary>
		public List<JunPedidoCapaModel> ObterListaJunPedidoCapa(int empresa, int revenda, DbTransaction transaction = null)
		{
			string query = @"SELECT EMPRESA Empresa,
                               REVENDA Revenda,
                               PEDIDO Pedido,
                               CLIENTE Cliente,
                               DTA_EMISSAO DtaEmissao,
                               DTA_ENTREGA DtaEntrega,
                               CODIGO_VENDEDOR_ALVODOR CodigoVendedorAlvodor,
                               OBSERVACAO Observacao,
                               NRO_OS NroOs,
                               STATUS_ENVIO_ALVODOR StatusEnvioAlvodor,
                               CODIGO_EMPRESA_ALVODOR CodigoEmpresaAlvodor,
                               CONDICAO_PAGAMENTO_ALVODOR CondicaoPagamentoAlvodor,
                               STATUS_PEDIDO_ALVODOR StatusPedidoAlvodor
                          FROM JUN_PEDIDO_CAPA
                         WHERE EMPRESA = :Empresa
                           AND REVENDA = :Revenda";
			return DbContext.ObterLista<JunPedidoCapaModel>(sqlCommand: query, parameters: new { Empresa = empresa, Revenda = revenda }, transaction: transaction);
		}

		/// <summary>
		/// Looks up one row by all three key columns, binding :Empresa, :Revenda and :Pedido from
		/// the identically named properties of identificadorRegistro.
		/// </summary>
		public JunPedidoCapaModel ObterRegistroJunPedidoCapa(JunPedidoCapaBaseModel identificadorRegistro, DbTransaction transaction = null)
		{
			string query = @"SELECT EMPRESA Empresa,
                               REVENDA Revenda,
                               PEDIDO Pedido,
                               CLIENTE Cliente,
                               DTA_EMISSAO DtaEmissao,
                               DTA_ENTREGA DtaEntrega,
                               CODIGO_VENDEDOR_ALVODOR CodigoVendedorAlvodor,
                               OBSERVACAO Observacao,
                               NRO_OS NroOs,
                               STATUS_ENVIO_ALVODOR StatusEnvioAlvodor,
                               CODIGO_EMPRESA_ALVODOR CodigoEmpresaAlvodor,
                               CONDICAO_PAGAMENTO_ALVODOR CondicaoPagamentoAlvodor,
                               STATUS_PEDIDO_ALVODOR StatusPedidoAlvodor
                          FROM JUN_PEDIDO_CAPA
                         WHERE EMPRESA = :Empresa
                           and REVENDA = :Revenda
                           and PEDIDO  = :Pedido";
			return DbContext.Obter<JunPedidoCapaModel>(sqlCommand: query, parameters: identificadorRegistro, transaction: transaction);
		}

		[SuppressMessage("ReSharper", "IdentifierTypo")]
		public string CriaRegistroJunPedidoCapa(JunPedidoCapaModel registro, DbTransaction transaction = null)
		{
			// The column list and VALUES list pair by position, and each :Name must match a
			// readable property of JunPedidoCapaModel.
			const string query = @"INSERT INTO JUN_PEDIDO_CAPA (EMPRESA,
                                                     REVENDA,
                                                     PEDIDO,
                                                     CLIENTE,
                                                     DTA_EMISSAO,
                                                     DTA_ENTREGA,
                                                     CODIGO_VENDEDOR_ALVODOR,
                                                     OBSERVACAO,
                                                     NRO_OS,
                                                     STATUS_ENVIO_ALVODOR,
                                                     CODIGO_EMPRESA_ALVODOR,
                                                     CONDICAO_PAGAMENTO_ALVODOR,
                                                     STATUS_PEDIDO_ALVODOR)
                                             VALUES (:Empresa,
                                                     :Revenda,
                                                     :Pedido,
                                                     :Cliente,
                                                     :DtaEmissao,
                                                     :DtaEntrega,
                                                     :CodigoVendedorAlvodor,
                                                     :Observacao,
                                                     :NroOs,
                                                     :StatusEnvioAlvodor,
                                                     :CodigoEmpresaAlvodor,
                                                     :CondicaoPagamentoAlvodor,
                                                     :StatusPedidoAlvodor)";
			// A result above zero gives the success message, and anything else gives the failure
			// message. Database errors are not caught here and reach the caller.
			if (DbContext.Execute(sqlCommand: query, parameters: registro, transaction: transaction) > 0)
			{
				return "Registro gravado com sucesso";
			}

			return "Nenhum registro foi gravado";
		}

		[SuppressMessage("ReSharper", "IdentifierTypo")]
		public string AlteraRegistroJunPedidoCapa(JunPedidoCapaModel registro, JunPedidoCapaBaseModel identificadorRegistro, DbTransaction transaction = null)
		{
			// Overwrites every column, key columns included, of the row matched by the Original*
			// values, so a registro whose Pedido differs from the identifier's renumbers the
			// order. For example, identifier (1, 2, 50) with registro Pedido 51 leaves the row
			// under (1, 2, 51). JUN_PEDIDO_ITEM rows still holding 50 are not touched by this
			// statement.
			const string query = @"UPDATE JUN_PEDIDO_CAPA SET EMPRESA = :Empresa,
                                                   REVENDA = :Revenda,
                                                   PEDIDO = :Pedido,
                                                   CLIENTE = :Cliente,
                                                   DTA_EMISSAO = :DtaEmissao,
                                                   DTA_ENTREGA = :DtaEntrega,
                                                   CODIGO_VENDEDOR_ALVODOR = :CodigoVendedorAlvodor,
                                                   OBSERVACAO = :Observacao,
                                                   NRO_OS = :NroOs,
                                                   STATUS_ENVIO_ALVODOR = :StatusEnvioAlvodor,
                                                   CODIGO_EMPRESA_ALVODOR = :CodigoEmpresaAlvodor,
                                                   CONDICAO_PAGAMENTO_ALVODOR = :CondicaoPagamentoAlvodor,
                                                   STATUS_PEDIDO_ALVODOR = :StatusPedidoAlvodor
                         WHERE EMPRESA = :OriginalEmpresa
                           and REVENDA = :OriginalRevenda
                           and PEDIDO = :OriginalPedido";
			// JunPedidoCapaUpdateModel must supply OriginalEmpresa, OriginalRevenda and
			// OriginalPedido alongside the new values for every :Name in the SET list.
			if (DbContext.Execute(sqlCommand: query, parameters: new JunPedidoCapaUpdateModel(registro, identificadorRegistro), transaction: transaction) > 0)
			{
				return "Registro atualizado com sucesso";
			}

			return "Nenhum registro foi atualizado";
		}

		/// <summary>
		/// Writes only STATUS_ENVIO_ALVODOR. The parameters are capitalised so the anonymous
		/// object's property names, which are taken from them, equal the bind names with no
		/// renaming.
		/// </summary>
		public string AtualizaStatusEnvioJunPedidoCapa(int Empresa, int Revenda, int Pedido, string StatusEnvioAlvodor, DbTransaction transaction = null)
		{
			const string query = @"UPDATE JUN_PEDIDO_CAPA SET STATUS_ENVIO_ALVODOR = :StatusEnvioAlvodor
                          WHERE EMPRESA = :Empresa
                            and REVENDA = :Revenda
                            and PEDIDO = :Pedido";
			if (DbContext.Execute(sqlCommand: query, parameters: new
			{
				StatusEnvioAlvodor,
				Empresa,
				Revenda,
				Pedido,
			}, transaction: transaction) > 0)
			{
				return "Registro atualizado com sucesso";
			}

			return "Nenhum registro foi atualizado";
		}
		/// <summary>
		/// Writes only NRO_OS, matching on the current key values rather than Original* names. A
		/// key with no matching row gives the failure message.
		/// </summary>
		public string AtualizaNroOsJunPedidoCapa(int Empresa, int Revenda, int Pedido, int NroOs, DbTransaction transaction = null)
		{
			const string query = @"UPDATE JUN_PEDIDO_CAPA SET NRO_OS = :NroOs
                          WHERE EMPRESA = :Empresa
                            and REVENDA = :Revenda
                            and PEDIDO = :Pedido";
			if (DbContext.Execute(sqlCommand: query, parameters: new
			{
				NroOs,
				Empresa,
				Revenda,
				Pedido,
			}, transaction: transaction) > 0)
			{
				return "Registro atualizado com sucesso";
			}

			return "Nenhum registro foi atualizado";
		}
		/// <summary>
		/// Writes only STATUS_PEDIDO_ALVODOR, with the same shape as the two single-column updates
		/// above and differing only in the column set.
		/// </summary>
		public string AtualizaStatusPedidoAlvodorJunPedidoCapa(int Empresa, int Revenda, int Pedido, string StatusPedidoAlvodor, DbTransaction transaction = null)
		{
			const string query = @"UPDATE JUN_PEDIDO_CAPA SET STATUS_PEDIDO_ALVODOR = :StatusPedidoAlvodor
                          WHERE EMPRESA = :Empresa
                            and REVENDA = :Revenda
                            and PEDIDO = :Pedido";
			if (DbContext.Execute(sqlCommand: query, parameters: new
			{
				StatusPedidoAlvodor,
				Empresa,
				Revenda,
				Pedido,
			}, transaction: transaction) > 0)
			{
				return "Registro atualizado com sucesso";
			}

			return "Nenhum registro foi atualizado";
		}

	}
}
