using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.Ralretor
{
    /// <summary>
    /// Counts of phone and email attempts already made for a contact, to compare with the
    /// LanreriaParametroModel limits.
    /// </summary>
    public class LANRERIAValidaDescarteResultModel
    {
        /// <summary>
        /// A long is never null, so Required does not reject a missing value; it arrives as 0.
        /// </summary>
        [Required]
        public long Contato { get; set; }
        public int QtdTelefone { get; set; }
        public int QtdEmail { get; set; }

    }
}
