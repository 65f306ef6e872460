using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo
{
    /// <summary>
    /// PROC SP_VEI_AVALIACAO_PROPOSTA
    /// </summary>
    public class VeiAvaliacaoPropostaModel
    {
        /// <summary>
        /// Column names map the properties to the procedure parameters; none of them carries a
        /// range check.
        /// </summary>
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Column("REVENDA")]
        public int Revenda { get; set; }

        [Column("PROPOSTA")]
        public int Proposta { get; set; }

        [Column("AVALIACAO")]
        public int Avaliacao { get; set; }
    }

    /// <summary>
    /// Retorno da PROC SP_VEI_AVALIACAO_PROPOSTA
    /// </summary>
    public class AvaliacoesProposta
    {
        /// <summary>
        /// Holds a single field, so each returned row yields only an evaluation number.
        /// </summary>
        public int Avaliacao { get; set; }
    }

    /// <summary>
    /// Retorno da PROC SP_VEI_AVALIACAO_PROPOSTA
    /// </summary>
    public class AvaliacaoPropostaModel
    {
        /// <summary>
        /// Column AVALIACAO of VEI_AVALIACAO_ATEST table mapped in the AvaliacaoPropostaModel.
        ///
        /// Vehicle evaluation identifier.
        /// </summary>
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        public int Avaliacao { get; set; }
        /// <summary>
        /// Column VEICULO of VEI_AVALIACAO_ATEST table mapped in the AvaliacaoPropostaModel.
        ///
        /// Vehicle concatenate description.
        /// </summary>
        [MaxLength(60)]
        public string Veiculo { get; set; }
        /// <summary>
        /// Column PLACA of VEI_AVALIACAO_ATEST table mapped in the AvaliacaoPropostaModel.
        ///
        /// Vehicle identifier.
        /// </summary>
        [MaxLength(7)]
        public string Placa { get; set; }
        /// <summary>
        /// Column DTA_AVALIACAO of VEI_AVALIACAO_ATEST table mapped in the AvaliacaoPropostaModel.
        ///
        /// Date of avaluation
        /// </summary>
        public DateTime DtaAvaliacao { get; set; }
        /// <summary>
        /// Column DTA_VALIDADE of VEI_AVALIACAO_ATEST table mapped in the AvaliacaoPropostaModel.
        ///
        /// Date of validate of evaluation.
        /// </summary>
        public DateTime DtaValidade { get; set; }
        /// <summary>
        /// Column AVALIADOR of VEI_AVALIACAO_ATEST table mapped in the AvaliacaoPropostaModel.
        ///
        /// Code identifier of the appraiser.
        /// </summary>
        public int? Avaliador { get; set; }
        /// <summary>
        /// Column VAL_AVALIACAO of VEI_AVALIACAO_ATEST table mapped in the AvaliacaoPropostaModel.
        ///
        /// Evaluation value of vehicle.
        /// </summary>
        public decimal ValAvaliacao { get; set; }

        /// <summary>
        /// Has no range or length rule and is the one field declared nullable.
        /// </summary>
        public string? NomeAvaliador { get; set; }
    }

}
