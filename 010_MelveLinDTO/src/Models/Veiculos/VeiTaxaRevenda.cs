/*
 * Defines a row keyed by Empresa, Codigo and Revenda, a subclass that adds nothing, and a further
 * subclass that adds RazaoSocial.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculos
{
    public class VeiTaxaRevendaBaseModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        /// <summary>
        /// 999999999 is below int.MaxValue (2147483647), so the whole nine-digit range fits in an
        /// int.
        /// </summary>
        [Required]
        [Range(0, 999999999, ErrorMessage = "Campo pode ter no máximo de 9 digitos")]
        [Column("CODIGO")]
        public int Codigo { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }
    }
    
    public class VeiTaxaRevendaModel : VeiTaxaRevendaBaseModel
    {

    }

    public class VeiTaxaRevendaRazaoSocial : VeiTaxaRevendaModel
    { 
        /// <summary>
        /// RazaoSocial has no column name and no limits.
        /// </summary>
        public string RazaoSocial { get; set; }
    }
}
