using MelveLin.DTO.Models.Geral;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.VEP.Request
{
    /// <summary>
    /// Indicator search; both dates are required and carry the base service identifiers.
    /// </summary>
    public class IndicadoresPesquisaRequest : IdentificadorBaseAtendimentoModel
    {
        /// <summary>
        /// Data de início da conquista
        /// </summary>
        [Required]
        public DateTime DataInicio { get; set; }
        /// <summary>
        /// Data fim da conquista
        /// </summary>
        [Required]
        public DateTime DataFim { get; set; }
    }
}
