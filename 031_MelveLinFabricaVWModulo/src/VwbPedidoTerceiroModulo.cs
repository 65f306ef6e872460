/*
 * Reads, inserts and updates rows of the VWB_PEDIDO_TERCEIRO table through the DbContext held by
 * BaseModulo, binding model properties to each statement's colon-prefixed parameters. A row is
 * identified by seven key columns, Empresa through Ordem, and both the read and the update match
 * on all seven. Each method passes its optional transaction straight to the context. Insert and
 * update return a message on success and throw a BeltaroException with status 412 when no row is
 * affected.
 */
using MelveLin.Infra.Modulos;

using System;
using System.Data;
using System.Diagnostics;

using Newtonsoft.Json;

using MelveLin.Utils;
using MelveLin.DTO;
using MelveLin.Geral;
using MelveLin.Infra;
using MelveLin.Infra.Interfaces;
using MelveLin.SisLog;
using MelveLin.ExceptionManager;

using MelveLin.DTO.Models.Fabrica.VW;


namespace MelveLin.Fabrica.VW.Modulo
{
	public class VwbPedidoTerceiroModulo : BaseModulo
	{
		
		/// <summary>
		/// Chains to the other constructor with a null context.
		/// </summary>
		public VwbPedidoTerceiroModulo() : this(null) { }
		public VwbPedidoTerceiroModulo(IMelveLinDbContext dbContext) : base(dbContext) { }
		
		public VwbPedidoTerceiroModel ObterRegistroVwbPedidoTerceiro(VwbPedidoTerceiroBaseModel identificadorRegistro, IDbTransaction transaction = null) {
			var sqlObtemRegistro = $@"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						NUMERO_NOTA_FISCAL NumeroNotaFiscal,
						SERIE_NOTA_FISCAL SerieNotaFiscal,
						TIPO_TRANSACAO TipoTransacao,
						CONTADOR Contador,
						ORDEM Ordem,
						QTD_ITEM QtdItem,
						DTA_DOCUMENTO DtaDocumento,
						DTA_TRANSMISSAO DtaTransmissao,
						NUM_TRANSMISSAO NumTransmissao,
						INCLUIDO Incluido
					FROM VWB_PEDIDO_TERCEIRO 
					WHERE 
						EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
					AND SERIE_NOTA_FISCAL = :SerieNotaFiscal
					AND TIPO_TRANSACAO = :TipoTransacao
					AND CONTADOR = :Contador
					AND ORDEM = :Ordem";

			// The identifier supplies the seven key parameters, and each column alias matches a
			// property name so the result maps onto VwbPedidoTerceiroModel.
			return this.DbContext.Obter<VwbPedidoTerceiroModel>(sqlObtemRegistro, identificadorRegistro, transaction);
		}
		
		public string CriaRegistroVwbPedidoTerceiro(VwbPedidoTerceiroModel registro, IDbTransaction transaction = null) {
			var sqlCriaRegistro = $@"INSERT INTO VWB_PEDIDO_TERCEIRO (
					EMPRESA,
					REVENDA,
					NUMERO_NOTA_FISCAL,
					SERIE_NOTA_FISCAL,
					TIPO_TRANSACAO,
					CONTADOR,
					ORDEM,
					QTD_ITEM,
					DTA_DOCUMENTO,
					DTA_TRANSMISSAO,
					NUM_TRANSMISSAO,
					INCLUIDO)
					VALUES (
					:Empresa,
					:Revenda,
					:NumeroNotaFiscal,
					:SerieNotaFiscal,
					:TipoTransacao,
					:Contador,
					:Ordem,
					:QtdItem,
					:DtaDocumento,
					:DtaTransmissao,
					:NumTransmissao,
					:Incluido)";

			// Execute returns the affected row count, so zero means nothing was stored.
			if (this.DbContext.Execute(sqlCriaRegistro, registro, transaction) > 0){
				return "Registro gravado com sucesso";
			}
			else {
				throw new BeltaroException("Nenhum registro foi gravado", statusCode: 412);
			}
		}
		
		public string AlteraRegistroVwbPedidoTerceiro(VwbPedidoTerceiroModel registro, VwbPedidoTerceiroBaseModel identificadorRegistro, IDbTransaction transaction = null) {
			// The SET list includes the key columns, so an update can move a row to a new key,
			// while the WHERE clause uses the Original-prefixed parameters to find the existing
			// row.
			var sqlAlteraRegistro = $@"UPDATE VWB_PEDIDO_TERCEIRO SET 
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						NUMERO_NOTA_FISCAL = :NumeroNotaFiscal,
						SERIE_NOTA_FISCAL = :SerieNotaFiscal,
						TIPO_TRANSACAO = :TipoTransacao,
						CONTADOR = :Contador,
						ORDEM = :Ordem,
						QTD_ITEM = :QtdItem,
						DTA_DOCUMENTO = :DtaDocumento,
						DTA_TRANSMISSAO = :DtaTransmissao,
						NUM_TRANSMISSAO = :NumTransmissao,
						INCLUIDO = :Incluido
					WHERE
						EMPRESA = :OriginalEmpresa
					AND REVENDA = :OriginalRevenda
					AND NUMERO_NOTA_FISCAL = :OriginalNumeroNotaFiscal
					AND SERIE_NOTA_FISCAL = :OriginalSerieNotaFiscal
					AND TIPO_TRANSACAO = :OriginalTipoTransacao
					AND CONTADOR = :OriginalContador
					AND ORDEM = :OriginalOrdem";

			try
            {
                // The combined model must bind both sets of parameters: changing Ordem from 1 to 2
                // binds :Ordem as 2 and :OriginalOrdem as 1.
                if (this.DbContext.Execute(sqlAlteraRegistro, new VwbPedidoTerceiroUpdateModel(registro, identificadorRegistro), transaction) > 0)
				{
					return "Registro atualizado com sucesso";
				}
				else {
					throw new BeltaroException("Nenhum registro foi atualizado", statusCode: 412);
				}
			}
			catch (Exception ex)
            {
                // This catch also receives the 412 exception thrown above, so a zero-row update is
                // rethrown wrapped in this message.
                throw new BeltaroException(ex, $"Erro ao atualizar registro na tabela 'VWB_PEDIDO_TERCEIRO'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), ex.Message, new StackTrace(true));
            }
		}
		
	}
}
