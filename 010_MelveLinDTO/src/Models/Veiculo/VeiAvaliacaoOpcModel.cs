using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo
{
    /// <summary>
    /// Allows you to manage the VEI_AVALIACAO_OPC table.
    /// </summary>
    public class VeiAvaliacaoOpcModel
    {
        /// <summary>
        /// Column EMPRESA of VEI_AVALIACAO_OPC table mapped in the VeiAvaliacaoOpcModel.
        ///
        /// Code identifier of the company.
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }
        /// <summary>
        /// Column AVALIACAO of VEI_AVALIACAO_OPC table mapped in the VeiAvaliacaoOpcModel.
        ///
        /// Vehicle evaluation identifier.
        /// </summary>
        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        [Column("AVALIACAO")]
        public int Avaliacao { get; set; }
        /// <summary>
        /// Column OPCIONAL_AVAL of VEI_AVALIACAO_OPC table mapped in the VeiAvaliacaoOpcModel.
        ///
        /// Methods identifier of the vehicle evaluation.
        /// </summary>
        [Required]
        [MaxLength(20)]
        [Column("OPCIONAL_AVAL")]
        public string OpcionalAval { get; set; }
    }

    /// <summary>
    /// Adds a nullable Ativo flag on top of the table key and inherits all of its validation rules.
    /// </summary>
    public class VeiAvaliacaoOpcAtivoModel : VeiAvaliacaoOpcModel
    {
        /// <summary>
        /// Nullable and unvalidated, so any char or null is accepted.
        /// </summary>
        public char? Ativo { get; set; }
    }
}
