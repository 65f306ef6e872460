using MelveLin.DTO.Attributes;
using MelveLin.DTO.Models.Mobile;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Mobile
{
    /// <summary>
    /// Entidade que representa um Item checklist de um Checkout no sistema.
    /// </summary>
    public class MobCheckoutItemChecklistModel : MobCheckoutItemChecklistBaseModel
    {
        #region Atributos

        /// <summary>
        /// Indicador de Item do Checklist livre? (S = SIM, N = NÃO).
        /// </summary>
        [RegularExpression("[SN]", ErrorMessage = "S -> Sim, N -> Não")]
        [Column("ITEM_OK")]
        public char? ItemOK { get; set; }

        #endregion Atributos
    }
}
