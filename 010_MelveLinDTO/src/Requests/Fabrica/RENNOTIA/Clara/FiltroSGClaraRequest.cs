using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Requests.Fabrica.RENNOTIA.Clara
{
    /// <summary>
    /// Service order lookup. NroSg is optional and has no range check.
    /// </summary>
    public class FiltroSGClaraRequest
    {
        /// <summary>
        /// Campo pode ter no máximo de 6 digitos
        /// </summary>
        [Required]
        [Range(0,999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }
        /// <summary>
        /// Campo pode ter no máximo de 2 digitos
        /// </summary>
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }
        /// <summary>
        /// Campo pode ter no máximo de 7 digitos
        /// </summary>
        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        [Column("NRO_OS")]
        public int NroOs { get; set; }
        /// <summary>
        /// No range check applies here, unlike NroSg in the query request.
        /// </summary>
        public long? NroSg { get; set; }
    }
}
