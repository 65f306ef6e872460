/*
 * Extends BuscaSelRegistro with a Required company code and an optional Marca string for the model
 * selection lookup.
 */
using MelveLin.Utils.CNPComponentes;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo
{
    public class SelRegistroModeloMarcaRequest : BuscaSelRegistro
    {
        #region Propriedades
        [Required]
        public int Empresa { get; set; }
        public string Marca { get; set; }
        #endregion //Propriedade
    }
}
