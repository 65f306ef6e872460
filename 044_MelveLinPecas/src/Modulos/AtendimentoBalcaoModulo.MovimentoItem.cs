using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Pecas.Modulos
{
    /// <summary>
    /// Choosing the items (FAT_MOVIMENTO_ITEM) of the invoice a return or an import refers to.
    /// </summary>
    public partial class AtendimentoBalcaoModulo
    {
        /// <summary>
        /// The items of the client's entry invoice the return refers to (BuscaDadosNFEntrada), keyed "stock item;line".
        /// </summary>
        public SelRegistro SelRegistroSelecionaMovimentoItem(NotaFiscalEntradaRequest model)
        {
            return SelRegistroMovimentoItem(BuscaDadosNFEntrada(model));
        }

        /// <summary>
        /// The items of the invoice to import (BuscaDadosNotaFiscal), keyed "stock item;line".
        /// </summary>
        public SelRegistro SelRegistroSelecionaMovimentoItem(DadosNFEntradaModel model)
        {
            return SelRegistroMovimentoItem(BuscaDadosNotaFiscal(model));
        }

        private SelRegistro SelRegistroMovimentoItem(NotaFiscalEntradaModel nf)
        {
            if (nf == null)
            {
                throw new BeltaroException("Nota fiscal não encontrada.", "", null, CodigoStatusWarning);
            }

            string sql = $@"SELECT FMI.ITEM_ESTOQUE, FMI.ORDEM, PIE.ITEM_ESTOQUE_PUB, PIE.DES_ITEM_ESTOQUE, FMI.QUANTIDADE, FMI.VAL_TOTAL
                              FROM FAT_MOVIMENTO_ITEM FMI
                             INNER JOIN PEC_ITEM_ESTOQUE PIE ON (PIE.EMPRESA = FMI.EMPRESA AND PIE.ITEM_ESTOQUE = FMI.ITEM_ESTOQUE)
                             WHERE FMI.EMPRESA = {nf.Empresa}
                               AND FMI.REVENDA = {nf.Revenda}
                               AND FMI.NUMERO_NOTA_FISCAL = {nf.NumeroNotaFiscal}
                               AND FMI.SERIE_NOTA_FISCAL = '{nf.SerieNotaFiscal?.Replace("'", "''")}'
                               AND FMI.TIPO_TRANSACAO = '{nf.TipoTransacao?.Replace("'", "''")}'
                               AND FMI.CONTADOR = {nf.Contador}
                             ORDER BY FMI.ORDEM";

            return new SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = "Item;Ordem",
                fSeparadorCampo = ";",
                fSeparadorRegistro = ",",
                fCommandText = sql,
                Colunas = new[] { "Item", "Ordem", "Código", "Descrição", "Quantidade", "Valor" },
                fIndice = 0,
                fMultiplaEscolha = true,
                fSelecionados = ""
            };
        }
    }
}
