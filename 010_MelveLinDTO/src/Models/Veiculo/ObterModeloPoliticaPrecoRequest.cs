/*
 * Carries the company and model codes, both Required, that key an ObterModeloPoliticaPreco lookup.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo
{
    public class ObterModeloPoliticaPrecoRequest
    {
        #region Propriedades

        [Required]
        public int Empresa { get; set; }

        [Required]
        public string Modelo { get; set; }

        #endregion
    }
}
