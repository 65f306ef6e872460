/*
 * Holds the transaction type codes for an order's external, revision, warranty and internal kinds.
 */
namespace MelveLin.DTO.Models.Oficina
{
    /// <summary>
    /// Each property is nullable, so any kind may be unset.
    /// </summary>
    public class TipoTransacaoOSModel
    {
        /// <returns>TIPO_TRANSACAO_EXTERNA</returns>
        public string? TransacaoExterna { get; set; }
        /// <returns>TIPO_TRANSACAO_REVISAO</returns>
        public string? TransacaoRevisao { get; set; }
        /// <returns>TIPO_TRANSACAO_GARANTIA</returns>
        public string? TransacaoGarantia { get; set; }
        /// <returns>TIPO_TRANSACAO_INTERNA</returns>
        public string? TransacaoInterna { get; set; }
    }
}
