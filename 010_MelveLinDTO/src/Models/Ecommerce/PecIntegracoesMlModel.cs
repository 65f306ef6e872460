/*
 * Extends the Ml key with tokens, the secret, URLs and the last refresh time; DtaUltimoRefresh is
 * not nullable, so an unset value reads as DateTime.MinValue.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Ecommerce
{
    public class PecIntegracoesMlModel : PecIntegracoesMlBaseModel
    {
        public string AccessToken { get; set; }
        public string ChaveSecreta { get; set; }
        public string CodeTg { get; set; }
        public DateTime DtaUltimoRefresh { get; set; }
        public int IdAplicacao { get; set; }
        public string UrlAuth { get; set; }
        public string UrlBarramento { get; set; }
        public string UrlBarramentoUrlConector { get; set; }
        public string UrlRedirect { get; set; }
    }
}
