/*
 * Reads and updates buy-back records in RENNOTIA_RECOMPRA, each tied to an outgoing invoice by
 * company, store, number, series, transaction type and counter. ObterListaRecompraTransmissao
 * lists the invoice headers of the items in situation 'E' for one return order.
 * AtualizarSituacaodoItem sets a new situation on the items of one invoice, matched by that same
 * six-field key.
 */
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Fabrica.RENNOTIA.Modulo
{
    public class RennotiaRecompraModulo : BaseModulo
    {
        /// <summary>
        /// Chains to the main constructor with a null context.
        /// </summary>
        public RennotiaRecompraModulo():this(null)
        {

        }
        public RennotiaRecompraModulo(IMelveLinDbContext _dbContext):base(_dbContext)
        {

        }

        /// <summary>
        /// DISTINCT collapses repeats when several items of the order point to the same invoice, so
        /// each invoice header appears once. The inner join drops items whose invoice has no
        /// FAT_MOVIMENTO_CAPA row.
        /// </summary>
        public List<RennotiaRecompraTransmissaoModel> ObterListaRecompraTransmissao(int empresa, int revenda, string numeroOrdemRetorno)
        {
            string sql = @"SELECT
									DISTINCT 
									FMC.DTA_DOCUMENTO DtaDocumento,
									FMC.VAL_ICMS ValIcms,
									FMC.TOT_IPI TotIpi,
									FMC.TOT_NOTA_FISCAL TotNotaFiscal,
									FMC.EMPRESA Empresa,
									FMC.REVENDA Revenda,
									FMC.NUMERO_NOTA_FISCAL NumeroNotaFiscal,
									FMC.SERIE_NOTA_FISCAL SerieNotaFiscal,
									FMC.TIPO_TRANSACAO TipoTransacao,
									FMC.CONTADOR Contador,
									FMC.NFE_CHAVE_ACESSO NfeChaveAcesso
								FROM
									RENNOTIA_RECOMPRA RENNOTIA
								INNER JOIN FAT_MOVIMENTO_CAPA FMC ON
									FMC.EMPRESA = RENNOTIA.EMPRESA
									AND FMC.REVENDA = RENNOTIA.REVENDA
									AND FMC.NUMERO_NOTA_FISCAL = RENNOTIA.NUMERO_NOTA_SAIDA
									AND FMC.SERIE_NOTA_FISCAL = RENNOTIA.SERIE_NOTA_SAIDA
									AND FMC.TIPO_TRANSACAO = RENNOTIA.TIPO_TRANSACAO_SAIDA
									AND FMC.CONTADOR = RENNOTIA.CONTADOR_SAIDA
								WHERE
									RENNOTIA.SITUACAO_ITEM = 'E'
									AND RENNOTIA.EMPRESA = :Empresa
									AND RENNOTIA.REVENDA = :Revenda
									AND RENNOTIA.NUMERO_ORDEM_RETORNO = :NumeroOrdemRetorno";

            return base.DbContext.ObterLista<RennotiaRecompraTransmissaoModel>(sql, new { empresa = empresa, revenda = revenda, numeroOrdemRetorno = numeroOrdemRetorno });
        }

        /// <summary>
        /// Updates every RENNOTIA_RECOMPRA row with this invoice key, not a single item. The
        /// affected-row count is discarded, so a key that matches nothing passes silently.
        /// </summary>
        public void AtualizarSituacaodoItem(RequestNotaFiscalRecompraModel nf, char situacao, IDbTransaction transaction = null)
        {
            var sql = $@"Update RENNOTIA_RECOMPRA
                           set SITUACAO_ITEM = :situacao
						 where EMPRESA              = :empresa
					       and REVENDA              = :revenda
					       and NUMERO_NOTA_SAIDA    = :numeroNotaFiscal
						   and SERIE_NOTA_SAIDA     = :serieNotaFiscal
						   and TIPO_TRANSACAO_SAIDA = :tipoTransacao
						   and CONTADOR_SAIDA       = :contador";

            this.DbContext.Execute(sql, new { empresa = nf.Empresa, revenda = nf.Revenda, numeroNotaFiscal = nf.NumeroNotaFiscal, serieNotaFiscal = nf.SerieNotaFiscal, tipoTransacao = nf.TipoTransacao, contador = nf.Contador, situacao = situacao }, transaction);
        }
    }
}
