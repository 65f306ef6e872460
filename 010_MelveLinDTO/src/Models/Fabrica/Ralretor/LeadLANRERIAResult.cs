/*
 * Lead data with a required identifier, contact number, names, email, documents and product.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.Ralretor
{
    public class LeadLANRERIAResult
    {
        /// <summary>
        /// Required plus MaxLength 20: a null, empty or 21-character identifier fails validation.
        /// </summary>
        [Required]
        [MaxLength(20)]
        public string IdLeadLANRERIA { get; set; }

        [Required]
        public long Contato { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string CPF { get; set; }
        public string CNPJ { get; set; }
        public string Produto { get; set; }
    }
}
