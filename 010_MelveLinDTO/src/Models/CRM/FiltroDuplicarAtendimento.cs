/*
 * Holds the keys for duplicating a contact attendance: company, dealer, contact, contact form,
 * user application and client, each bounded by a Range check. DuplicarAtendimentoModel carries
 * traffic-origin, contact type and subtype codes; the two types share no state and no code links
 * them.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.CRM
{
    public class FiltroDuplicarAtendimento
    {
        [Range(0, 999999, ErrorMessage = "O campo aceita apenas valores entre 0 e 999999.")]
        public int Empresa { get; set; }

        [Range(0, 99, ErrorMessage = "O campo aceita apenas valores entre 0 e 99.")]
        public int Revenda { get; set; }

        /// <summary>
        /// As in the other filters, this bound exceeds int, so the check runs on doubles.
        /// </summary>
        [Range(0, 9999999999, ErrorMessage = "O campo aceita apenas valores entre 0 e 9999999999.")]
        public long Contato { get; set; }

        [Range(0, 9999, ErrorMessage = "O campo aceita apenas valores entre 0 e 9999.")]
        public int FormaContato { get; set; }

        [Range(0, 99999, ErrorMessage = "O campo aceita apenas valores entre 0 e 99999.")]
        public int AplicacaoUsuario { get; set; }

        [Range(0, 99999999, ErrorMessage = "O campo aceita apenas valores entre 0 e 99999999.")]
        public int Cliente { get; set; }
    }

    public class DuplicarAtendimentoModel
    {
        public int OrigemTrafego { get; set; }
        public long TipoContato { get; set; }
        public long SubTipoContato { get; set; }
    }
}
