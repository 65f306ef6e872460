/*
 * Deletes rows of FAT_NFE_EVENTO that match one invoice key (empresa, revenda, number, series,
 * transaction type, contador) and one event type.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Data;

namespace MelveLin.Faturamento.Modulo
{
    public class FatNfeEventoModulo : BaseModulo
    {
        public void ExcluiEventoItens(int empresa, int revenda, long numeroNotaFiscal, string serieNotaFiscal, string tipoTransacao, int contador, string tipoEvento,
                                        IDbTransaction transaction = null)
        {
            var sql = @"DELETE FROM FAT_NFE_EVENTO WHERE EMPRESA = :empresa
					AND REVENDA = :revenda
					AND NUMERO_NOTA_FISCAL = :numeroNotaFiscal
					AND SERIE_NOTA_FISCAL = :serieNotaFiscal
					AND TIPO_TRANSACAO = :tipoTransacao
					AND CONTADOR = :contador 
                    AND TIPO_EVENTO = :tipoEvento ";

            // The anonymous object's member names match the :named placeholders, and the optional
            // transaction is handed to Execute as given. The row count is discarded, so a caller
            // cannot tell whether anything was deleted.
            base.DbContext.Execute(sql, new { empresa, revenda, numeroNotaFiscal, serieNotaFiscal, tipoTransacao, contador, tipoEvento }, transaction);
        }
    }
}
