/*
 * Request to resend an XEntry record. It holds company, dealer and contact, the job type,
 * work-order and estimate numbers, and the XEntry operation and situation.
 */
namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class ReenviaXEntryRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long? Contato { get; set; }
        /// <summary>
        /// TipoJob is an int here but a char in the XEntry process model, so values must be
        /// converted between the two.
        /// </summary>
        public int TipoJob { get; set; }
        public int NroOs { get; set; }
        public int NroOrcamento { get; set; }
        public string OperacaoXEntry { get; set; }
        public char SituacaoXEntry { get; set; }
    }
}
