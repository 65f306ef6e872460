/*
 * Only the constructor fills the object: it reads the stored key from the base-typed record and
 * every value, key included, from the full record, so a row can be re-keyed in one update, for
 * example Ordem 1 in OriginalOrdem and 2 in Ordem.
 */
namespace MelveLin.DTO.Models.Fabrica.VW
{
    /// <summary>
    /// Update parameters: the new values from registroBase and the key the row is stored under
    /// (Original*) from registroOriginal.
    /// </summary>
    public class VwbPedidoTerceiroUpdateModel : VwbPedidoTerceiroModel
    {
        /// <summary>
        /// Seven-part key the row is stored under before the change, one property per key field of
        /// the base record.
        /// </summary>
        public int OriginalEmpresa { get; set; }
        public int OriginalRevenda { get; set; }
        public long OriginalNumeroNotaFiscal { get; set; }
        public string OriginalSerieNotaFiscal { get; set; }
        public string OriginalTipoTransacao { get; set; }
        public int OriginalContador { get; set; }
        public int OriginalOrdem { get; set; }

        /// <summary>
        /// A null argument throws NullReferenceException and no object is returned.
        /// </summary>
        public VwbPedidoTerceiroUpdateModel(VwbPedidoTerceiroModel registroBase, VwbPedidoTerceiroBaseModel registroOriginal)
        {
            OriginalEmpresa = registroOriginal.Empresa;
            OriginalRevenda = registroOriginal.Revenda;
            OriginalNumeroNotaFiscal = registroOriginal.NumeroNotaFiscal;
            OriginalSerieNotaFiscal = registroOriginal.SerieNotaFiscal;
            OriginalTipoTransacao = registroOriginal.TipoTransacao;
            OriginalContador = registroOriginal.Contador;
            OriginalOrdem = registroOriginal.Ordem;
            // New values, key columns first; a property added to VwbPedidoTerceiroModel needs its
            // own line here or it keeps its default.
            Empresa = registroBase.Empresa;
            Revenda = registroBase.Revenda;
            NumeroNotaFiscal = registroBase.NumeroNotaFiscal;
            SerieNotaFiscal = registroBase.SerieNotaFiscal;
            TipoTransacao = registroBase.TipoTransacao;
            Contador = registroBase.Contador;
            Ordem = registroBase.Ordem;
            QtdItem = registroBase.QtdItem;
            DtaDocumento = registroBase.DtaDocumento;
            DtaTransmissao = registroBase.DtaTransmissao;
            NumTransmissao = registroBase.NumTransmissao;
            Incluido = registroBase.Incluido;
        }
    }
}
