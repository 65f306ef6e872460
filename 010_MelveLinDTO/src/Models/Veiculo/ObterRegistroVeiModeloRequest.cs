/*
 * Carries the Required company and model codes that select a single vehicle model record.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo
{
    public class ObterRegistroVeiModeloRequest
    {
        #region Propriedades

        [Required]
        public int Empresa { get; set; }

        [Required]
        public string Modelo { get; set; }

        #endregion
    }
}
