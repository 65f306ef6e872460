using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo
{
    /// <summary>
    /// Allows you to manage the VEI_AVALIACAO_OPCIONAL table.
    /// </summary>
    public class VeiAvaliacaoOpcionalModel
    {
        /// <summary>
        /// Column EMPRESA of VEI_AVALIACAO_OPCIONAL table mapped in the VeiAvaliacaoOpcionalModel.
        ///
        /// Code identifier of the company.
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }
        /// <summary>
        /// Column AVALIACAO of VEI_AVALIACAO_OPCIONAL table mapped in the VeiAvaliacaoOpcionalModel.
        ///
        /// Vehicle evaluation identifier.
        /// </summary>
        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        [Column("AVALIACAO")]
        public int Avaliacao { get; set; }
        /// <summary>
        /// Column MODELO of VEI_AVALIACAO_OPCIONAL table mapped in the VeiAvaliacaoOpcionalModel.
        ///
        /// Vehicle model.
        /// </summary>
        [Required]
        [MaxLength(20)]
        [Column("MODELO")]
        public string Modelo { get; set; }
        /// <summary>
        /// Column OPCIONAL of VEI_AVALIACAO_OPCIONAL table mapped in the VeiAvaliacaoOpcionalModel.
        ///
        /// Optional code identifier of the vehicle evaluation.
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("OPCIONAL")]
        public int Opcional { get; set; }
    }
}
