/*
 * Holds an optional long, a required character and two optional strings capped at 3 and 30
 * characters.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class DadosOrdemServicoDetalheScaniaAux
    {
        public long? ScaniaAssistence { get; set; }
        [Required]
        public char AlocarChecklist { get; set; }
        /// <summary>
        /// The leading zero in 03 has no effect; the limit is 3.
        /// </summary>
        [MaxLength(03)]
        public string? CodTipoOrdemServico { get; set; }
        [MaxLength(30)]
        public string? Descricao { get; set; } 
    }
}
