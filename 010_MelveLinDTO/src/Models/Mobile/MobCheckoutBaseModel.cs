using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Mobile
{
    /// <summary>
    /// Entidade que representa o Checkout de uma Checklist em um Veículo.
    /// </summary>
    public class MobCheckoutBaseModel
    {

        #region Atributos

        /// <summary>
        /// Identificador da Empresa.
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
        /// Identificador do Checkout.
        /// </summary>
        [Required]
        [Range(0, 9999999999)]
        [Column("NRO_CHECKOUT")]
        public long NroCheckout { get; set; }

        #endregion Atributos
    }
}
