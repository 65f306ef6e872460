/*
 * Adds Required company and revenda codes to the search fields inherited from BuscaSelRegistro,
 * scoping a model-year selection lookup.
 */
using MelveLin.Utils.CNPComponentes;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo
{
    public class SelRegistroModeloAnoModeloRequest : BuscaSelRegistro
    {
        #region Propriedades
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        #endregion  //Propriedades
    }
}
