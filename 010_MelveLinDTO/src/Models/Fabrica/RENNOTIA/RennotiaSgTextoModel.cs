/*
 * Models for text rows keyed by Empresa, Revenda, NroOs and Sequencia. The base holds the
 * validated key, and the full model adds one Texto of up to 131 characters. The update model
 * records old and new keys, and the wrapper pairs new data with the identifying key.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    /// <summary>
    /// Non-nullable ints: an omitted value arrives as 0, which passes Required and the lower bound,
    /// while Sequencia 100 fails the two-digit Range.
    /// </summary>
    public class RennotiaSgTextoBaseModel
    {

        /// <summary>
        /// Empresa, INT
        /// Required
        /// Range(0, 999999)
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        /// <summary>
        /// Revenda, INT
        /// Required
        /// Range(0, 99)
        /// </summary>
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        /// <summary>
        /// NroOs, INT
        /// Required
        /// Range(0, 9999999)
        /// </summary>
        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        [Column("NRO_OS")]
        public int NroOs { get; set; }

        /// <summary>
        /// Sequencia, INT
        /// Required
        /// Range(0, 99)
        /// </summary>
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("SEQUENCIA")]
        public int Sequencia { get; set; }
    }

    /// <summary>
    /// Texto fails Required when null, empty or only white space, and fails MaxLength beyond 131
    /// characters.
    /// </summary>
    public class RennotiaSgTextoModel : RennotiaSgTextoBaseModel
    {


        /// <summary>
        /// Texto, VARCHAR(131)
        /// Required
        /// MaxLength(131)
        /// </summary>
        [Required]
        [MaxLength(131)]
        [Column("TEXTO")]
        public string Texto { get; set; }
    }

    /// <summary>
    /// Four key pairs matching RennotiaSgTextoBaseModel.
    /// </summary>
    public class RennotiaSgTextoUpdateModel : RennotiaSgTextoModel
    {
        public int OriginalEmpresa { get; set; }
        public int OriginalRevenda { get; set; }
        public int OriginalNroOs { get; set; }
        public int OriginalSequencia { get; set; }

        /// <summary>
        /// The Original* fields take registroOriginal's key, and every current value, Texto
        /// included, comes from registroBase. Moving a line from Sequencia 1 to 3 yields
        /// OriginalSequencia 1 and Sequencia 3.
        /// </summary>
        public RennotiaSgTextoUpdateModel(RennotiaSgTextoModel registroBase, RennotiaSgTextoBaseModel registroOriginal)
        {
            this.OriginalEmpresa = registroOriginal.Empresa;
            this.Empresa = registroBase.Empresa;
            this.OriginalRevenda = registroOriginal.Revenda;
            this.Revenda = registroBase.Revenda;
            this.OriginalNroOs = registroOriginal.NroOs;
            this.NroOs = registroBase.NroOs;
            this.OriginalSequencia = registroOriginal.Sequencia;
            this.Sequencia = registroBase.Sequencia;
            this.Texto = registroBase.Texto;
        }
    }

    /// <summary>
    /// Properties typed to match the update model's two constructor parameters.
    /// </summary>
    public class RennotiaSgTextoEstruturaUpdateModel
    {
        public RennotiaSgTextoModel NovosDadosRegistro { get; set; }

        public RennotiaSgTextoBaseModel IdentificadorRegistro { get; set; }
    }
}
