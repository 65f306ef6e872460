/*
 * Carries a Required model code and an optional Selecionados string for the optionals selection
 * request.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo
{
    public class SelRegistroOpcionalModeloVWRequest
    {
        #region Propriedades
        [Required]
        public string Modelo { get; set; }
        public string Selecionados { get; set; }
        #endregion  //Propriedades
    }
}
