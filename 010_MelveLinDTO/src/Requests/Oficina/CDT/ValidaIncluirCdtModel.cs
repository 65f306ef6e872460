using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Oficina.CDT
{
    /// <summary>
    /// Dados para validação da inclusão de uma OS dentro do CDT
    /// </summary>
    public class ValidaIncluirCdtModel
    {
        /// <summary>
        /// Required is in effect a no-op on value types: an absent SecaoOficina binds as 0.
        /// </summary>
        [Required]
        public int SecaoOficina { get; set; }
        /// <summary>
        /// An absent ValidaEngAdc binds as false rather than failing validation.
        /// </summary>
        [Required]
        public bool ValidaEngAdc { get; set; }
    }
}
