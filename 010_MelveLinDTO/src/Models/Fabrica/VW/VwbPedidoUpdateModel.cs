/*
 * Merges an edit into one flat object: for each of the nine key columns it keeps the old value in
 * an Original property and the new value in the inherited property, then copies the remaining
 * fields from the new record only.
 */
namespace MelveLin.DTO.Models.Fabrica.VW
{
    public class VwbPedidoUpdateModel : VwbPedidoModel
    {
        /// <summary>
        /// The Original properties carry no validation attributes, unlike the inherited key they
        /// mirror.
        /// </summary>
        public int OriginalEmpresa { get; set; }

        public int OriginalRevenda { get; set; }

        public long OriginalNumeroNotaFiscal { get; set; }

        public string OriginalSerieNotaFiscal { get; set; }

        public string OriginalTipoTransacao { get; set; }

        public int OriginalContador { get; set; }

        public int OriginalOrdem { get; set; }

        public char OriginalTipoPedido { get; set; }

        public char OriginalTipoBaixa { get; set; }

        /// <summary>
        /// Example: if only Ordem changes from 1 to 2, OriginalOrdem is 1 and Ordem is 2, while
        /// every other Original value equals its new counterpart. Null arguments throw on first
        /// read.
        /// </summary>
        public VwbPedidoUpdateModel(VwbPedidoModel registroBase, VwbPedidoBaseModel registroOriginal)
        {
            OriginalEmpresa = registroOriginal.Empresa;
            Empresa = registroBase.Empresa;

            OriginalRevenda = registroOriginal.Revenda;
            Revenda = registroBase.Revenda;

            OriginalNumeroNotaFiscal = registroOriginal.NumeroNotaFiscal;
            NumeroNotaFiscal = registroBase.NumeroNotaFiscal;

            OriginalSerieNotaFiscal = registroOriginal.SerieNotaFiscal;
            SerieNotaFiscal = registroBase.SerieNotaFiscal;

            OriginalTipoTransacao = registroOriginal.TipoTransacao;
            TipoTransacao = registroBase.TipoTransacao;

            OriginalContador = registroOriginal.Contador;
            Contador = registroBase.Contador;

            OriginalOrdem = registroOriginal.Ordem;
            Ordem = registroBase.Ordem;

            OriginalTipoPedido = registroOriginal.TipoPedido;
            TipoPedido = registroBase.TipoPedido;

            OriginalTipoBaixa = registroOriginal.TipoBaixa;
            TipoBaixa = registroBase.TipoBaixa;

            // Non-key fields have no Original copy, so registroOriginal only needs to supply the
            // key.
            Quantidade = registroBase.Quantidade;
            DtaDocumento = registroBase.DtaDocumento;
            DtaTransmissao = registroBase.DtaTransmissao;
            NumTransmissao = registroBase.NumTransmissao;
            Incluido = registroBase.Incluido;
        }
    }
}
