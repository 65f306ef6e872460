using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    /// <summary>
    /// Unlike the other base models, these properties carry no Column mappings, so their names must
    /// match the columns wherever this type is mapped. The key has six parts, and TipoRegistro
    /// allows only 0 to 9.
    /// </summary>
    public class RennotiaSgV2500BaseModel
    {

        /// <summary>
        /// Empresa, INT
        /// Required
        /// Range(0, 999999)
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }

        /// <summary>
        /// Revenda, INT
        /// Required
        /// Range(0, 99)
        /// </summary>
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }

        /// <summary>
        /// NroOs, INT
        /// Required
        /// Range(0, 9999999)
        /// </summary>
        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        public int NroOs { get; set; }

        /// <summary>
        /// TipoRegistro, INT
        /// Required
        /// Range(0, 9)
        /// </summary>
        [Required]
        [Range(0, 9, ErrorMessage = "Campo pode ter no máximo de 1 digitos")]
        public int TipoRegistro { get; set; }

        /// <summary>
        /// CodRelPcServ, INT
        /// Required
        /// Range(0, 9999999)
        /// </summary>
        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        public int CodRelPcServ { get; set; }

        /// <summary>
        /// Contador, INT
        /// Required
        /// Range(0, 99999)
        /// </summary>
        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int Contador { get; set; }
    }

    /// <summary>
    /// Every detail is optional, and only StatusItem has a length check (3 characters). Status and
    /// NaoEnviado hold a single char.
    /// </summary>
    public class RennotiaSgV2500Model : RennotiaSgV2500BaseModel
    {
        /// <summary>
        /// DtaRemessa, DATE
        /// </summary>
        public DateTime? DtaRemessa { get; set; }

        /// <summary>
        /// NumeroSg, INT
        /// </summary>
        public int? NumeroSg { get; set; }

        /// <summary>
        /// Status, CHARACTER
        /// </summary>
        public char? Status { get; set; }

        /// <summary>
        /// VlrSg, DECIMAL(17,2)
        /// </summary>
        public decimal? VlrSg { get; set; }

        /// <summary>
        /// DtaBaixa, DATE
        /// </summary>
        public DateTime? DtaBaixa { get; set; }

        /// <summary>
        /// NaoEnviado, CHARACTER
        /// </summary>
        public char? NaoEnviado { get; set; }

        /// <summary>
        /// StatusItem, VARCHAR(3)
        /// MaxLength(3)
        /// </summary>
        [MaxLength(3)]
        public string StatusItem { get; set; }
    }
}
