/*
 * Evaluation component row with an added nullable Ativo flag.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiAvaliacaoCompAtivoModel
    {
        public int Empresa { get; set; }
        /// <summary>
        /// Nullable so that Required can reject a missing value, since a plain int would default to
        /// 0 and still pass.
        /// </summary>
        [Required]
        public int? Avaliacao { get; set; }
        public string ComponeteAval { get; set; }
        [Required]
        public char? Situacao { get; set; }
        public string Caracteristica { get; set; }
        public char? Ativo { get; set; }
    }
}
