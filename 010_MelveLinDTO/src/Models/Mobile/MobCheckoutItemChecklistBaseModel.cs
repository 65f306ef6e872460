using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Mobile
{
    /// <summary>
    /// Entidade que representa um Item checklist de um Checkout no sistema.
    /// </summary>
    public class MobCheckoutItemChecklistBaseModel
    {
        #region Atributos

        /// <summary>
        /// Identificador do código da Empresa.
        /// </summary>
        [Required]
        [Range(0, 999999)]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        /// <summary>
        /// Identificador da Revenda do Checkout.
        /// </summary>
        [Required]
        [Range(0, 99)]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        /// <summary>
        /// Identificador do código do Checkout.
        /// </summary>
        [Required]
        [Range(0, 9999999999)]
        [Column("NRO_CHECKOUT")]
        public long NroCheckout { get; set; }

        /// <summary>
        /// Identificador do Item do Checkout.
        /// </summary>
        [Required]
        [Range(0, 99999)]
        [Column("ITEM")]
        public int Item { get; set; }

        #endregion Atributos
    }
}
