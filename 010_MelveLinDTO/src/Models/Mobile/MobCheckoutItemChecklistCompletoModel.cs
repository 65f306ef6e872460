using MelveLin.DTO.Attributes;
using MelveLin.DTO.Models.Mobile;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Mobile
{
    /// <summary>
    /// Entidade que representa um Item checklist Completo de um Checkout no sistema.
    /// </summary>
    public class MobCheckoutItemChecklistCompletoModel : MobCheckoutItemChecklistModel
    {
        #region Atributos

        /// <summary>
        /// Identificador da Categoria do Item Checklist.
        /// </summary>
        public int Categoria { get; set; }
      
        /// <summary>
        /// Descrição da Categoria do Item Checklist.
        /// </summary>
        public string DescricaoCategoria { get; set; }

        /// <summary>
        /// Descrição do Item Checklist.
        /// </summary>
        public string DescricaoItem { get; set; }

        #endregion Atributos
    }
}
