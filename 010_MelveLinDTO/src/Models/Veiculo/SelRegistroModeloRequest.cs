/*
 * Adds only a Required company code to the inherited BuscaSelRegistro search fields for model
 * selection.
 */
using MelveLin.Utils.CNPComponentes;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo
{
    public class SelRegistroModeloRequest : BuscaSelRegistro
    {
        #region Propriedades
        [Required]
        public int Empresa { get; set; }
        #endregion  //Propriedades
    }
}
