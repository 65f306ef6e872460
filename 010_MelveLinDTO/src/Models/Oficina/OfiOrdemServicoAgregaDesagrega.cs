using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    /// <summary>
    /// NroOs must fall in 0..9999999; the example value -19 would fail that Range check.
    /// OrdemProducao and AgregaDesagrega stay null when not sent.
    /// </summary>
    public class OfiOrdemServicoAgregaDesagrega
    {
        /// <summary>
        /// Número de identificação da ordem de serviço
        /// </summary>
        /// <example>-19</example>
        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        public int NroOs { get; set; }
        /// <returns>S,N</returns>
        public char? OrdemProducao { get; set; }
        /// <returns>A,D,0</returns>
        public char? AgregaDesagrega { get; set; }
    }
}
