/*
 * Updates and deletes FAT_PARAMETROS_IMPORTACAO_XML rows matched on six key columns, from empresa
 * and revenda through contador, using the inherited DbContext with named bind parameters.
 */
using MelveLin.Infra.Modulos;
using System.Data;

namespace MelveLin.Faturamento.Modulo
{
    public class FatParametrosImportacaoXmlModulo : BaseModulo
    {
		/// <summary>
		/// Sets CONTATO on the row matching all six keys. No transaction argument is taken, so it
		/// runs outside any caller transaction.
		/// </summary>
		public void AtualizaContatoMovimentoCapa(int empresa, int revenda, long numeroNotaFiscal,
			string serieNotaFiscal, string tipoTransacao, int contador, long contato)
		{
			var sql = $@"Update FAT_PARAMETROS_IMPORTACAO_XML set CONTATO = :contato
                   WHERE EMPRESA = :empresa              
                     AND REVENDA = :revenda               
                     AND NUMERO_NOTA_FISCAL = :numeroNotaFiscal     
                     AND SERIE_NOTA_FISCAL = :serieNotaFiscal  
                     AND TIPO_TRANSACAO = :tipoTransacao          
                     AND CONTADOR = :contador";

			this.DbContext.Execute(sql, new { empresa, revenda, numeroNotaFiscal, serieNotaFiscal, tipoTransacao, contador, contato });
		}

		/// <summary>
		/// Deletes the row matching all six keys, inside the caller's transaction when one is
		/// given; a key that matches nothing deletes nothing.
		/// </summary>
		public void ExcluiParametrosNota(int empresa, int revenda, long numeroNotaFiscal, string serieNotaFiscal, string tipoTransacao, int contador, IDbTransaction transaction = null)
		{
			var sql = $@"DELETE FROM FAT_PARAMETROS_IMPORTACAO_XML WHERE EMPRESA = :empresa
					AND REVENDA = :revenda
					AND NUMERO_NOTA_FISCAL = :numeroNotaFiscal
					AND SERIE_NOTA_FISCAL = :serieNotaFiscal
					AND TIPO_TRANSACAO = :tipoTransacao
					AND CONTADOR = :contador ";
			this.DbContext.Execute(sql, new { empresa, revenda, numeroNotaFiscal, serieNotaFiscal, tipoTransacao, contador }, transaction);
		}
	}
}
