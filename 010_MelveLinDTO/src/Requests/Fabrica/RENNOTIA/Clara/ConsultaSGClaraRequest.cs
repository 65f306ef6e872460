using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Fabrica.RENNOTIA.Clara
{
    /// <summary>
    /// Warranty query. Only company and dealer are required, and 0 passes their ranges.
    /// </summary>
    public class ConsultaSGClaraRequest
    {
        /// <summary>
        /// Campo pode ter no máximo de 6 digitos
        /// </summary>
        [Required]
        [Range(0,999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }
        /// <summary>
        /// Campo pode ter no máximo de 2 digitos
        /// </summary>
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }
        /// <summary>
        /// Campo pode ter no máximo de 7 digitos
        /// </summary>
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        public int? NroOs { get; set; }
        /// <summary>
        /// Campo pode ter no máximo de 12 digitos
        /// </summary>
        [Range(0, 999999999999, ErrorMessage = "Campo pode ter no máximo de 12 digitos")]
        public long? NroSg { get; set; }
        /// <summary>
        /// At most 17 characters; null passes.
        /// </summary>
        [MaxLength(17)]
        public string Chassi { get; set; }
        /// <summary>
        /// A null status or null dates apply no filter.
        /// </summary>
        public char? Status { get; set; }
        public DateTime? DtaTransmissaoIni { get; set; }
        public DateTime? DtaTransmissaoFim { get; set; }
    }
}
