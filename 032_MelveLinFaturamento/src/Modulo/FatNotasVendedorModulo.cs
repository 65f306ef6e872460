/*
 * Reads and writes FAT_NOTAS_VENDEDOR, which links an invoice key (empresa, revenda, number,
 * series, transaction type, contador) to a vendedor and its TIPO_VENDEDOR. The queries alias
 * columns to model property names so DbContext can map the rows. The write methods bind model
 * properties to the :Name placeholders. Insert, update and the single-row delete turn the
 * affected-row count into a Portuguese status string. Update and the single-row delete also wrap
 * any exception in a BeltaroException with HTTP status 412. Each query and write method takes an
 * optional IDbTransaction, so several calls can share one transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;

namespace MelveLin.Faturamento.Modulo
{
	public class FatNotasVendedorModulo : BaseModulo
	{
		public FatNotasVendedorModulo() : this(null) { }

		public FatNotasVendedorModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

		public List<FatNotasVendedorModel> ObterListaFatNotasVendedor(int empresa, int revenda, IDbTransaction transaction = null)
		{
			// Returns every vendedor link for the empresa/revenda pair. The query has no ORDER BY,
			// so row order is whatever the database returns.
			var sql = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						NUMERO_NOTA_FISCAL NumeroNotaFiscal,
						SERIE_NOTA_FISCAL SerieNotaFiscal,
						TIPO_TRANSACAO TipoTransacao,
						CONTADOR Contador,
						VENDEDOR Vendedor,
						TIPO_VENDEDOR TipoVendedor
					FROM FAT_NOTAS_VENDEDOR
						 WHERE EMPRESA = :empresa AND REVENDA = :revenda ";

			return base.DbContext.ObterLista<FatNotasVendedorModel>(sql, new { empresa, revenda }, transaction);
		}

        public FatNotasVendedorModel ObterRegistroFatNotasVendedor(FatNotasVendedorBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // Matches the full key including VENDEDOR; TIPO_VENDEDOR is read but not filtered on.
            // The base model's properties fill the :Empresa through :Vendedor placeholders by
            // name.
            var sql = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						NUMERO_NOTA_FISCAL NumeroNotaFiscal,
						SERIE_NOTA_FISCAL SerieNotaFiscal,
						TIPO_TRANSACAO TipoTransacao,
						CONTADOR Contador,
						VENDEDOR Vendedor,
						TIPO_VENDEDOR TipoVendedor
					FROM FAT_NOTAS_VENDEDOR 
					WHERE 
						EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
					AND SERIE_NOTA_FISCAL = :SerieNotaFiscal
					AND TIPO_TRANSACAO = :TipoTransacao
					AND CONTADOR = :Contador
					AND VENDEDOR = :Vendedor";


            return base.DbContext.Obter<FatNotasVendedorModel>(sql, identificadorRegistro, transaction);
        }

        public string CriaRegistroFatNotasVendedor(FatNotasVendedorModel registro, IDbTransaction transaction = null)
        {
            var sql = @"INSERT INTO FAT_NOTAS_VENDEDOR (
					EMPRESA,
					REVENDA,
					NUMERO_NOTA_FISCAL,
					SERIE_NOTA_FISCAL,
					TIPO_TRANSACAO,
					CONTADOR,
					VENDEDOR,
					TIPO_VENDEDOR)
					VALUES (
					:Empresa,
					:Revenda,
					:NumeroNotaFiscal,
					:SerieNotaFiscal,
					:TipoTransacao,
					:Contador,
					:Vendedor,
					:TipoVendedor)";

            // Any count above zero, for example 1, gives the success text, and 0 gives the
            // "nothing written" text. Exceptions are not caught here, unlike in update and delete.
            var retorno = base.DbContext.Execute(sql, registro, transaction) > 0 ? "Registro gravado com sucesso" : "Nenhum registro foi gravado";

            return retorno;
        }

        public string AlteraRegistroFatNotasVendedor(FatNotasVendedorModel registro, FatNotasVendedorBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // SET rewrites every column including the key columns, and WHERE matches on the
            // Original* placeholders, so a row can move to a new key. For example, changing
            // Vendedor 5 to 7 matches OriginalVendedor = 5 and writes 7.
            var sql = @"UPDATE FAT_NOTAS_VENDEDOR SET 
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						NUMERO_NOTA_FISCAL = :NumeroNotaFiscal,
						SERIE_NOTA_FISCAL = :SerieNotaFiscal,
						TIPO_TRANSACAO = :TipoTransacao,
						CONTADOR = :Contador,
						VENDEDOR = :Vendedor,
						TIPO_VENDEDOR = :TipoVendedor
					WHERE
						EMPRESA = :OriginalEmpresa
					AND REVENDA = :OriginalRevenda
					AND NUMERO_NOTA_FISCAL = :OriginalNumeroNotaFiscal
					AND SERIE_NOTA_FISCAL = :OriginalSerieNotaFiscal
					AND TIPO_TRANSACAO = :OriginalTipoTransacao
					AND CONTADOR = :OriginalContador
					AND VENDEDOR = :OriginalVendedor";

            try
            {
                // This is the only parameter object, so it has to supply both the new-value
                // placeholders and the Original* placeholders.
                var registroUpdate = new FatNotasVendedorUpdateModel(registro, identificadorRegistro);

                var retorno = base.DbContext.Execute(sql, registroUpdate, transaction) > 0 ? "Registro atualizado com sucesso" : "Nenhum registro foi atualizado";

                return retorno;
            }
            catch (Exception ex)
            {
                // Any failure, including one raised while building the update model, becomes a 412
                // BeltaroException with the whole ex.ToString() appended to the message.
                throw new BeltaroException("Erro ao atualizar registro na tabela 'FAT_NOTAS_VENDEDOR'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), httpStatusCode: 412);
            }
        }

        public string ExcluiRegistroFatNotasVendedor(int Empresa, int Revenda, long NumeroNotaFiscal, string SerieNotaFiscal, string TipoTransacao, int Contador, int Vendedor, IDbTransaction transaction = null)
        {
            var sql = @"DELETE FROM FAT_NOTAS_VENDEDOR WHERE EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
					AND SERIE_NOTA_FISCAL = :SerieNotaFiscal
					AND TIPO_TRANSACAO = :TipoTransacao
					AND CONTADOR = :Contador
					AND VENDEDOR = :Vendedor";

            try
            {
                // The model is filled only with the key fields; TipoVendedor keeps its default
                // value and the DELETE does not use it.
                var excluidos = base.DbContext.Execute(sql, new FatNotasVendedorModel()
                                                            {
                                                                Empresa = Empresa,
                                                                Revenda = Revenda,
                                                                NumeroNotaFiscal = NumeroNotaFiscal,
                                                                SerieNotaFiscal = SerieNotaFiscal,
                                                                TipoTransacao = TipoTransacao,
                                                                Contador = Contador,
                                                                Vendedor = Vendedor
                                                            }, transaction);

                // The count goes into the message, so 2 deleted rows yields "2 registro(s)
                // excluído(s) com sucesso".
                var retorno = excluidos > 0 ? excluidos + " registro(s) excluído(s) com sucesso"
                                            : "Nenhum registro foi excluído.";

                return retorno;
            }
            catch (Exception ex)
            {
                throw new BeltaroException("Erro ao excluir registro na tabela 'FAT_NOTAS_VENDEDOR'." + ex.ToString(), httpStatusCode: 412);
            }
        }

        /// <summary>
        /// Unlike the single-row delete, this leaves out VENDEDOR and so removes every vendedor row
        /// of the invoice. It returns nothing and catches no exceptions.
        /// </summary>
        public void ExcluirFiscalFatNotasVendedor(int empresa, int revenda, long nota, string serie, string tipoTransacao, int contador, IDbTransaction transaction = null)
        {
            var sql = @"DELETE FROM FAT_NOTAS_VENDEDOR
                 WHERE EMPRESA = :empresa
                   AND REVENDA = :revenda
                   AND NUMERO_NOTA_FISCAL = :nota
                   AND SERIE_NOTA_FISCAL = :serie
                   AND TIPO_TRANSACAO = :tipoTransacao
                   AND CONTADOR = :contador";

            base.DbContext.Execute(sql, new { empresa, revenda, nota, serie, tipoTransacao, contador }, transaction);
        }
    }
}
