/*
 * Holds the service-level settings for one Empresa and Revenda: six free-text values of up to 200
 * characters each and a one-letter calculation mode.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class RennotiaParametroGrauAtendimentoModel
    {        
        /// <summary>
        /// Required on a non-nullable int never fails, because the default 0 counts as a value, so
        /// a missing Empresa passes validation as 0.
        /// </summary>
        [Required]
        public int Empresa { get; set; }

        [Required]
        public int Revenda { get; set; }

        [MaxLength(200)]
        public string VpEstoqInexistenteGrauAt { get; set; }
        
        [MaxLength(200)]
        public string VpEstoqInsuficienteGrauAt { get; set; }

        [MaxLength(200)]
        public string VpBoFabricaGrauAt { get; set; }

        [MaxLength(200)]
        public string VpPrecoSuperiorGrauAt { get; set; }

        [MaxLength(200)]
        public string VpRestricaoCreditoGrauAt { get; set; }

        [MaxLength(200)]
        public string VpCotacaoGrauAt { get; set; }

        /// <summary>
        /// The attribute requires the whole value to match the pattern, so only a single P or D
        /// passes.
        /// </summary>
        [Required]
        [RegularExpression("[PD]", ErrorMessage = "Apenas os caracteres P ou D são permitidos")]
        [Column("CALCULO_MOBILIDADE_GRAU_AT")]
        public char CalculoMobilidadeGrauAt { get; set; }
    }
}
