/*
 * Request and reply for checking a state registration number for a company and reseller. The reply
 * reports validity apart from a numeric status.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Faturamento
{
    public class InscricaoEstadualRequestModel
    {
        /// <summary>
        /// Required does not reject a missing int, since it defaults to 0 and passes the range. The
        /// value 1000000 fails.
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Identificador de empresa pode ter um máximo de 6 digitos")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Identificador de revenda pode ter um máximo de 2 digitos")]
        public int Revenda { get; set; }
        public string InscEst { get; set; }
        public string Uf { get; set; }
        /// <summary>
        /// This is a plain string, so no date format is checked.
        /// </summary>
        public string DataProcessamento { get; set; }
        public string LoginUsuario { get; set; }

    }

    public class InscricaoEstadualRetornotModel
    {
        public int Status { get; set; }
        public string Mensagem { get; set; }
        public bool InscEstValida { get; set; }

    }
}
