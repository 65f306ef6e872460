/*
 * Identifies one stock item on a romaneio within a contact, together with user, company and
 * revenda. All seven fields are Required value types, so an absent one arrives as zero.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.VEP
{
    public class ExpedicaoEstoquistaSeparacaoProblemaBaseModel
    {
        [Required]
        public int Usuario { get; set; }
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        [Required]
        public int ItemEstoque { get; set; }
        [Required]
        public long Romaneio { get; set; }
        [Required]
        public long Contato { get; set; }
        [Required]
        public int NroLancamento { get; set; }
    }
}
