using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Mobile
{
    /// <summary>
    /// Entidade que representa o Checkout de uma Checklist em um Veículo.
    /// </summary>
    public class MobCheckoutModel : MobCheckoutBaseModel
    {

        #region Atributos

        /// <summary>
        /// Identificador do Checkin associado ao Checkout.
        /// </summary>
        [Required]
        [Range(0, 9999999999)]
        [Column("NRO_CHECKIN")]
        public long NroCheckin { get; set; }
        
        /// <summary>
        /// Identificador da Ordem de Serviço associado ao Checkout.
        /// </summary>
        [Range(0, 9999999)]
        [Column("NRO_OS")]
        public int? NroOs { get; set; }

        /// <summary>
        /// Data do Checkout.
        /// </summary>
        [Column("DTA_CHECKOUT")]
        public DateTime DtaCheckout { get; set; }

        #endregion Atributos

    }
}
