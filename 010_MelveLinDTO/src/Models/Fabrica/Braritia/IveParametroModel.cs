using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.Braritia
{
    /// <summary>
    /// Per-dealer Braritia integration settings. Column attributes bind each property to its database
    /// column, so renaming a property does not rename the column.
    /// </summary>
    public class IveParametroModel
    {
        /// <summary>
        /// Range 0 to 999999 caps the company code at six digits, the limit the error message
        /// states.
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }
        /// <summary>
        /// Range 0 to 99 caps the dealer code at two digits.
        /// </summary>
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        /// <summary>
        /// Nullable, so null means the option was never set, as distinct from any character value.
        /// </summary>
        [Column("CUSTO_REP_SEM_IMPOSTOS")]
        public char? CustoRepSemImpostos { get; set; }
        [MaxLength(255)]
        [Column("URL_API_GATEWAY")]
        public string UrlApiGateway { get; set; }
        [MaxLength(255)]
        [Column("SAP_WORKSHOP")]
        [JsonProperty("CodigoSap")]
        public string SapWorkshop { get; set; }
        [MaxLength(255)]
        [Column("URL_API_WORKSHOP")]
        [JsonProperty("Url")]
        public string UrlApiWorkshop { get; set; }
    }
}
