/*
 * Maintains VWB_PEDIDO rows. Each row is identified by nine columns (EMPRESA, REVENDA, note number
 * and series, TIPO_TRANSACAO, CONTADOR, ORDEM, TIPO_PEDIDO and TIPO_BAIXA) and also carries a
 * quantity, dates, a transmission number and INCLUIDO. Reads either list every row of one empresa
 * and revenda or fetch one row by its full key. Writes insert a row, change either the quantity
 * alone or every column, and delete by key. Unlike the code tables in this namespace, no duplicate
 * check runs before an insert or a key change.
 */
using System;
 using System.Collections.Generic;
 using System.Data;
 using MelveLin.DTO.Models.Fabrica.VW;
 using MelveLin.ExceptionManager;
 using MelveLin.Infra.Interfaces;
 using MelveLin.Infra.Modulos;

namespace MelveLin.Fabrica.VW.Modulo

{
    public class VwbPedidoModulo: BaseModulo
    {
        /// <summary>
        /// Chains to the other constructor with a null context, leaving its handling to BaseModulo.
        /// </summary>
        public VwbPedidoModulo() : this(null)
        {
        }

        public VwbPedidoModulo(IMelveLinDbContext dbContext): base(dbContext)
        {
			
        }
		
        public List<VwbPedidoModel> ObterListaVwbPedido(int empresa,int revenda, IDbTransaction transaction = null)
        {
            // Only EMPRESA and REVENDA filter the rows; every other column is returned, aliased to
            // PascalCase names.
            var sql = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						NUMERO_NOTA_FISCAL NumeroNotaFiscal,
						SERIE_NOTA_FISCAL SerieNotaFiscal,
						TIPO_TRANSACAO TipoTransacao,
						CONTADOR Contador,
						ORDEM Ordem,
						TIPO_PEDIDO TipoPedido,
						TIPO_BAIXA TipoBaixa,
						QUANTIDADE Quantidade,
						DTA_DOCUMENTO DtaDocumento,
						DTA_TRANSMISSAO DtaTransmissao,
						NUM_TRANSMISSAO NumTransmissao,
						INCLUIDO Incluido
					FROM VWB_PEDIDO
						 WHERE EMPRESA = :empresa AND REVENDA = :revenda ";
			
            // The anonymous object's property names must match :empresa and :revenda for the
            // values to bind.
            return DbContext.ObterLista<VwbPedidoModel>(sql, new { empresa , revenda }, transaction);
        }
		
		
        public VwbPedidoModel ObterRegistroVwbPedido(VwbPedidoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // The WHERE needs all nine key values. A row that differs in any one of them, such as
            // TIPO_BAIXA, is not found.
            var sql = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						NUMERO_NOTA_FISCAL NumeroNotaFiscal,
						SERIE_NOTA_FISCAL SerieNotaFiscal,
						TIPO_TRANSACAO TipoTransacao,
						CONTADOR Contador,
						ORDEM Ordem,
						TIPO_PEDIDO TipoPedido,
						TIPO_BAIXA TipoBaixa,
						QUANTIDADE Quantidade,
						DTA_DOCUMENTO DtaDocumento,
						DTA_TRANSMISSAO DtaTransmissao,
						NUM_TRANSMISSAO NumTransmissao,
						INCLUIDO Incluido
					FROM VWB_PEDIDO 
					WHERE 
						EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
					AND SERIE_NOTA_FISCAL = :SerieNotaFiscal
					AND TIPO_TRANSACAO = :TipoTransacao
					AND CONTADOR = :Contador
					AND ORDEM = :Ordem
					AND TIPO_PEDIDO = :TipoPedido
					AND TIPO_BAIXA = :TipoBaixa";

            // The identifier must carry every key property, since each one is bound.
            return DbContext.Obter<VwbPedidoModel>(sql, identificadorRegistro, transaction);
        }
		
		
        public string CriaRegistroVwbPedido(VwbPedidoModel registro, IDbTransaction transaction = null)
        {
            // Every column is inserted as given in registro, with no check for an existing key.
            var sql = @"INSERT INTO VWB_PEDIDO (
					EMPRESA,
					REVENDA,
					NUMERO_NOTA_FISCAL,
					SERIE_NOTA_FISCAL,
					TIPO_TRANSACAO,
					CONTADOR,
					ORDEM,
					TIPO_PEDIDO,
					TIPO_BAIXA,
					QUANTIDADE,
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
					:TipoPedido,
					:TipoBaixa,
					:Quantidade,
					:DtaDocumento,
					:DtaTransmissao,
					:NumTransmissao,
					:Incluido)";

            // There is no try here, so database errors reach the caller unwrapped; only zero rows
            // becomes a BeltaroException.
            if (DbContext.Execute(sql, registro, transaction) > 0)
                return "Registro gravado com sucesso";

            throw new BeltaroException("Nenhum registro foi gravado");
        }

	
		/// <summary>
		/// Matches on all nine key columns, so it updates the quantity of the one identified row;
		/// the returned text stays the same whatever the count.
		/// </summary>
		public string AlteraQuantidadeRegistroVwbPedido(VwbPedidoModel registro, VwbPedidoBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			// The statement reads only :Quantidade and the nine Original-prefixed values, so any
			// key or date fields in registro leave the row untouched.
			var sql = @"UPDATE VWB_PEDIDO SET 
						QUANTIDADE = :Quantidade
					WHERE
						EMPRESA = :OriginalEmpresa
					AND REVENDA = :OriginalRevenda
					AND NUMERO_NOTA_FISCAL = :OriginalNumeroNotaFiscal
					AND SERIE_NOTA_FISCAL = :OriginalSerieNotaFiscal
					AND TIPO_TRANSACAO = :OriginalTipoTransacao
					AND CONTADOR = :OriginalContador
					AND ORDEM = :OriginalOrdem
					AND TIPO_PEDIDO = :OriginalTipoPedido
					AND TIPO_BAIXA = :OriginalTipoBaixa";

			try
			{
				// The update model supplies the Original-prefixed parameters from
				// identificadorRegistro.
				if (DbContext.Execute(sql, new VwbPedidoUpdateModel(registro, identificadorRegistro), transaction) > 0)
					return "Registro atualizado com sucesso";

				throw new BeltaroException("Nenhum registro foi atualizado");
			}
			catch (Exception ex)
			{
				// The zero-row exception above is caught here too and rewrapped with the table
				// name and the original error text.
				throw new BeltaroException(ex, "Erro ao atualizar registro na tabela 'VWB_PEDIDO'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), ex.Message);
			}
		}


		public string AlteraRegistroVwbPedido(VwbPedidoModel registro, VwbPedidoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // Every column is overwritten, the key included, so a row can move to a new key. The
            // Original-prefixed values still locate it by its old key.
            var sql = @"UPDATE VWB_PEDIDO SET 
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						NUMERO_NOTA_FISCAL = :NumeroNotaFiscal,
						SERIE_NOTA_FISCAL = :SerieNotaFiscal,
						TIPO_TRANSACAO = :TipoTransacao,
						CONTADOR = :Contador,
						ORDEM = :Ordem,
						TIPO_PEDIDO = :TipoPedido,
						TIPO_BAIXA = :TipoBaixa,
						QUANTIDADE = :Quantidade,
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
					AND ORDEM = :OriginalOrdem
					AND TIPO_PEDIDO = :OriginalTipoPedido
					AND TIPO_BAIXA = :OriginalTipoBaixa";

            try
            {
                // If no row matches the old key, the count is zero and the exception below is
                // thrown.
                if (DbContext.Execute(sql, new VwbPedidoUpdateModel(registro, identificadorRegistro), transaction) > 0)
                    return "Registro atualizado com sucesso";

                throw new BeltaroException("Nenhum registro foi atualizado");
            }
            catch (Exception ex)
            {
                // Any failure, including zero rows, is rewrapped here with the table name and the
                // full original error.
                throw new BeltaroException(ex, "Erro ao atualizar registro na tabela 'VWB_PEDIDO'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), ex.Message);
            }
        }
		
		
        public string ExcluiRegistroVwbPedido(VwbPedidoModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // A full model is accepted, but the statement binds only its nine key properties.
            var sql = @"DELETE FROM VWB_PEDIDO WHERE EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
					AND SERIE_NOTA_FISCAL = :SerieNotaFiscal
					AND TIPO_TRANSACAO = :TipoTransacao
					AND CONTADOR = :Contador
					AND ORDEM = :Ordem
					AND TIPO_PEDIDO = :TipoPedido
					AND TIPO_BAIXA = :TipoBaixa";

            try
            {
                var resultado = DbContext.Execute(sql, identificadorRegistro, transaction);
                // The message carries the count; if two rows matched, it would read '2 registro(s)
                // excluído(s) com sucesso'.
                if (resultado > 0)
                    return $"{resultado} registro(s) excluído(s) com sucesso";

                throw new BeltaroException("Nenhum registro foi excluído.");
            }
            catch (Exception ex)
            {
                // Every error from the try, the zero-row case included, is rewrapped here with the
                // table name.
                throw new BeltaroException(ex, "Erro ao excluir registro na tabela 'VWB_PEDIDO'." + ex.ToString(), ex.Message);
            }
        }
    }
}
