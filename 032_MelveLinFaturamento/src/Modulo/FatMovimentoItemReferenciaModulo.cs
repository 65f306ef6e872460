/*
 * Writes one FAT_MOVIMENTO_ITEM_REFERENCIA row linking an invoice item, given by its invoice key
 * and ORDEM, to a referenced invoice item held in the REF_ columns.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Infra.Modulos;
using System.Data;

namespace MelveLin.Faturamento.Modulo
{
    public class FatMovimentoItemReferenciaModulo : BaseModulo
    {
        /// <summary>
        /// registro supplies all fifteen placeholders. The optional transaction is passed straight
        /// to DbContext.Execute.
        /// </summary>
        public void CriaRegistroFatMovimentoItemReferencia(FatMovimentoItemReferenciaModel registro, IDbTransaction transaction = null)
        {
            var comando = @"INSERT INTO FAT_MOVIMENTO_ITEM_REFERENCIA (
					EMPRESA,
					REVENDA,
					NUMERO_NOTA_FISCAL,
					SERIE_NOTA_FISCAL,
					TIPO_TRANSACAO,
					CONTADOR,
					ORDEM,
					REF_EMPRESA,
					REF_REVENDA,
					REF_NUMERO_NOTA_FISCAL,
					REF_SERIE_NOTA_FISCAL,
					REF_TIPO_TRANSACAO,
					REF_CONTADOR,
					REF_ORDEM,
					REF_ITEM_NF)
					VALUES (
					:Empresa,
					:Revenda,
					:NumeroNotaFiscal,
					:SerieNotaFiscal,
					:TipoTransacao,
					:Contador,
					:Ordem,
					:RefEmpresa,
					:RefRevenda,
					:RefNumeroNotaFiscal,
					:RefSerieNotaFiscal,
					:RefTipoTransacao,
					:RefContador,
					:RefOrdem,
					:RefItemNf)";

            DbContext.Execute(comando, registro, transaction);
        }
    }
}
