
/*
 * Holds one SubTipo under an OrigemTrafego and Empresa together with its description of at most 30
 * characters.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class CacSubTipoTrafegoModel
    {
        /// <summary>
        /// Required on these ints is met by the default 0; only DesSubTipo can fail Required, when
        /// null, empty or whitespace.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Required]
        public int Empresa { get; set; }

        [System.ComponentModel.DataAnnotations.Required]
        public int OrigemTrafego { get; set; }

        [System.ComponentModel.DataAnnotations.Required]
        public int SubTipo { get; set; }

        [System.ComponentModel.DataAnnotations.Required]
        [System.ComponentModel.DataAnnotations.MaxLength(30)]
        public string DesSubTipo { get; set; }
    }
}
