using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo
{
    /// <summary>
    /// Allows you to manage the VEI_AVALIACAO_COMP table.
    /// </summary>
    public class VeiAvaliacaoCompModel
    {
        /// <summary>
        /// Column EMPRESA of VEI_AVALIACAO_COMP table mapped in the VeiAvaliacaoCompModel.
        ///
        /// Code identifier of the company.
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }
        /// <summary>
        /// Column AVALIACAO of VEI_AVALIACAO_COMP table mapped in the VeiAvaliacaoCompModel.
        ///
        /// Vehicle evaluation identifier.
        /// </summary>
        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        [Column("AVALIACAO")]
        public int Avaliacao { get; set; }
        /// <summary>
        /// Column COMPONETE_AVAL of VEI_AVALIACAO_COMP table mapped in the VeiAvaliacaoCompModel.
        ///
        /// Vehicle evaluation componente code identifier.
        /// </summary>
        [Required]
        [MaxLength(20)]
        [Column("COMPONETE_AVAL")]
        public string ComponeteAval { get; set; }
        /// <summary>
        /// Column SITUACAO of VEI_AVALIACAO_COMP table mapped in the VeiAvaliacaoCompModel.
        ///
        /// Optional situation with the correct translation.
        /// </summary>
        [Required]
        [Column("SITUACAO")]
        public char Situacao { get; set; }
        /// <summary>
        /// Column CARACTERISTICA of VEI_AVALIACAO_COMP table mapped in the VeiAvaliacaoCompModel.
        ///
        /// Vehicle evaluation caracteristic identifier.
        /// </summary>
        [MaxLength(20)]
        [Column("CARACTERISTICA")]
        public string? Caracteristica { get; set; }
    }
}
