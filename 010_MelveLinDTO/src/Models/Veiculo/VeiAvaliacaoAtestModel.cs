using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo
{
    /// <summary>
    /// Allows you to manage the VEI_AVALIACAO_ATEST table.
    /// </summary>
    public class VeiAvaliacaoAtestModel
    {
        /// <summary>
        /// Column EMPRESA of VEI_AVALIACAO_ATEST table mapped in the VeiAvaliacaoAtestModel.
        ///
        /// Code identifier of the company.
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }
        /// <summary>
        /// Column AVALIACAO of VEI_AVALIACAO_ATEST table mapped in the VeiAvaliacaoAtestModel.
        ///
        /// Vehicle evaluation identifier.
        /// </summary>
        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        [Column("AVALIACAO")]
        public int Avaliacao { get; set; }
        /// <summary>
        /// Column CODIGO of VEI_AVALIACAO_ATEST table mapped in the VeiAvaliacaoAtestModel.
        ///
        /// Identifying code of the evaluater appraiser.
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("CODIGO")]
        public int Codigo { get; set; }
    }
}
