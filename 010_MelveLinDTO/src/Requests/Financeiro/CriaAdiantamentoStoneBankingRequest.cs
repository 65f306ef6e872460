/*
 * Extends CriaAdiantamentoTEFRequest with AccountId and four identifier or status strings, so an
 * instance carries every base field plus these five.
 */
namespace MelveLin.DTO.Requests.Financeiro
{
    public class CriaAdiantamentoStoneBankingRequest : CriaAdiantamentoTEFRequest
    {
        public string AccountId { get; set; }
        public string Identificador { get; set; }
        public string IdentificadorPix { get; set; }
        public string IdentificadorTransacao { get; set; }
        public string Status { get; set; }
    }
}
