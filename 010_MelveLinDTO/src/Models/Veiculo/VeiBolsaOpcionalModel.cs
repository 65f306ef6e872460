using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo
{
    /// <summary>
    /// Allows you to manage the VEI_BOLSA_OPCIONAL table.
    /// </summary>
    public class VeiBolsaOpcionalModel
    {
        /// <summary>
        /// Column EMPRESA of VEI_BOLSA_OPCIONAL table mapped in the VeiBolsaOpcionalModel.
        ///
        /// Code identifier of the company.
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }
        /// <summary>
        /// Column PLACA of VEI_BOLSA_OPCIONAL table mapped in the VeiBolsaOpcionalModel.
        ///
        /// Vehicle identifier.
        /// </summary>
        [Required]
        [MaxLength(7)]
        [Column("PLACA")]
        public string Placa { get; set; }
        /// <summary>
        /// Column MODELO of VEI_BOLSA_OPCIONAL table mapped in the VeiBolsaOpcionalModel.
        ///
        /// Vehicle model.
        /// </summary>
        [Required]
        [MaxLength(20)]
        [Column("MODELO")]
        public string Modelo { get; set; }
        /// <summary>
        /// Column OPCIONAL of VEI_BOLSA_OPCIONAL table mapped in the VeiBolsaOpcionalModel.
        ///
        /// Code identifier of the vehicle's optional.
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("OPCIONAL")]
        public int Opcional { get; set; }
    }
}
