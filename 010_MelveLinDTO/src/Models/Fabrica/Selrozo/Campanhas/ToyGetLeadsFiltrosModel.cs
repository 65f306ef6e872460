/*
 * Lead query filters. Required never fails on the int Empresa and Revenda, and ExternalId, SalesId
 * and RequestDate are optional strings.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.Selrozo.Campanhas
{
    public class ToyGetLeadsFiltrosModel
    {
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        public string ExternalId { get; set; }
        public string SalesId { get; set; }
        public string RequestDate { get; set; }
    }
}
