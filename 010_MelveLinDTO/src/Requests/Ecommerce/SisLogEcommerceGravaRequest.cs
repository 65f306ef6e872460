/*
 * Descricao must be non-blank and at most 280 characters, so 281 fails; the other fields are
 * optional.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Ecommerce
{
    public class SisLogEcommerceGravaRequest
    {

        public int? Empresa { get; set; }
        public int? Revenda { get; set; }

        [MaxLength(280)]
        [Required]
        public string Descricao { get; set; }
        public long? IdIntControle { get; set; }
        public string MensagemJson { get; set; }

    }
}
