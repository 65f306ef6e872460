/*
 * Describes an order record in three layers. A base type holds the key fields Empresa, Revenda and
 * OrderId. A full model adds nullable order, payment, customer and address fields with length
 * limits. An update model's constructor merges a full model with a base model.
 * ForAutoBuscaPedidoEstruturaUpdateModel carries the same two pieces, new data and identifier, as
 * properties matching that constructor's two parameters. The resulting update model holds the new
 * key in Empresa, Revenda and OrderId and the key it replaces in the Original fields.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas
{
    public class ForAutoBuscaPedidoBaseModel
    {
        /// <summary>
        /// Required only rejects null, and an int can never be null, so this check passes even when
        /// the value is missing and defaults to 0. The same holds for Revenda and OrderId.
        /// </summary>
        [Required]
        public int Empresa { get; set; }

        [Required]
        public int Revenda { get; set; }

        [Required]
        public long OrderId { get; set; }
    }

    public class ForAutoBuscaPedidoModel : ForAutoBuscaPedidoBaseModel
    {
        public long? PublicId { get; set; }

        /// <summary>
        /// MaxLength counts characters and lets null through, so an OrderStatus of 31 characters
        /// fails validation while an absent one passes.
        /// </summary>
        [MaxLength(30)]
        public string OrderStatus { get; set; }

        /// <summary>
        /// The money and date fields are nullable, so an unsent value stays null instead of
        /// becoming 0 or DateTime.MinValue.
        /// </summary>
        public decimal? OrderTotalPrice { get; set; }

        public decimal? OrderDiscountAmount { get; set; }

        public decimal? OrderShipmentPrice { get; set; }

        public decimal? OrderPrice { get; set; }

        public DateTime? OrderPurchaseDate { get; set; }

        public DateTime? OrderPaymentDate { get; set; }

        [MaxLength(1000)]
        public string OrderInstructions { get; set; }

        [MaxLength(20)]
        public string PaymentCode { get; set; }

        public long? PaymentInstallments { get; set; }

        [MaxLength(20)]
        public string PaymentTransactionId { get; set; }

        [MaxLength(70)]
        public string CustomerName { get; set; }

        [MaxLength(60)]
        public string CustomerEmail { get; set; }

        [MaxLength(2)]
        public string CustomerType { get; set; }

        [MaxLength(15)]
        public string CustomerDocument { get; set; }

        [MaxLength(15)]
        public string CustomerTelephone { get; set; }

        [MaxLength(20)]
        public string CustomerStateRegistry { get; set; }

        [MaxLength(20)]
        public string ShipmentCode { get; set; }

        [MaxLength(20)]
        public string AddressType { get; set; }

        [MaxLength(70)]
        public string FullName { get; set; }

        [MaxLength(60)]
        public string Street { get; set; }

        [MaxLength(10)]
        public string StreetNumber { get; set; }

        [MaxLength(60)]
        public string Complement { get; set; }

        [MaxLength(50)]
        public string Neighborhood { get; set; }

        [MaxLength(50)]
        public string City { get; set; }

        [MaxLength(2)]
        public string CityState { get; set; }

        [MaxLength(10)]
        public string Postcode { get; set; }

        [MaxLength(20)]
        public string Country { get; set; }

        [MaxLength(20)]
        public string Ibge { get; set; }
    }

    public class ForAutoBuscaPedidoUpdateModel : ForAutoBuscaPedidoModel
    {
        /// <summary>
        /// The Original key fields keep the identifier as it was before the update, so Empresa,
        /// Revenda and OrderId can carry a changed key at the same time.
        /// </summary>
        public int OriginalEmpresa { get; set; }
        public int OriginalRevenda { get; set; }
        public long OriginalOrderId { get; set; }


        /// <summary>
        /// Both arguments are dereferenced without a check, so passing null for either throws
        /// NullReferenceException. There is no parameterless constructor, so every instance is
        /// built from these two objects.
        /// </summary>
        public ForAutoBuscaPedidoUpdateModel(ForAutoBuscaPedidoModel registroBase, ForAutoBuscaPedidoBaseModel registroOriginal)
        {
            // Each key field is read twice: the Original value from registroOriginal and the
            // current value from registroBase. For example, an original OrderId of 10 with a new
            // OrderId of 12 gives OriginalOrderId 10 and OrderId 12.
            OriginalEmpresa = registroOriginal.Empresa;
            Empresa = registroBase.Empresa;
            OriginalRevenda = registroOriginal.Revenda;
            Revenda = registroBase.Revenda;
            OriginalOrderId = registroOriginal.OrderId;
            OrderId = registroBase.OrderId;

            // Every remaining property is copied one by one from registroBase. A property added to
            // ForAutoBuscaPedidoModel must also be assigned here, or it stays at its default in
            // the update model.
            PublicId = registroBase.PublicId;
            OrderStatus = registroBase.OrderStatus;
            OrderTotalPrice = registroBase.OrderTotalPrice;
            OrderDiscountAmount = registroBase.OrderDiscountAmount;
            OrderShipmentPrice = registroBase.OrderShipmentPrice;
            OrderPrice = registroBase.OrderPrice;
            OrderPurchaseDate = registroBase.OrderPurchaseDate;
            OrderPaymentDate = registroBase.OrderPaymentDate;
            OrderInstructions = registroBase.OrderInstructions;
            PaymentCode = registroBase.PaymentCode;
            PaymentInstallments = registroBase.PaymentInstallments;
            PaymentTransactionId = registroBase.PaymentTransactionId;
            CustomerName = registroBase.CustomerName;
            CustomerEmail = registroBase.CustomerEmail;
            CustomerType = registroBase.CustomerType;
            CustomerDocument = registroBase.CustomerDocument;
            CustomerTelephone = registroBase.CustomerTelephone;
            CustomerStateRegistry = registroBase.CustomerStateRegistry;
            ShipmentCode = registroBase.ShipmentCode;
            AddressType = registroBase.AddressType;
            FullName = registroBase.FullName;
            Street = registroBase.Street;
            StreetNumber = registroBase.StreetNumber;
            Complement = registroBase.Complement;
            Neighborhood = registroBase.Neighborhood;
            City = registroBase.City;
            CityState = registroBase.CityState;
            Postcode = registroBase.Postcode;
            Country = registroBase.Country;
            Ibge = registroBase.Ibge;
        }
    }

    public class ForAutoBuscaPedidoEstruturaUpdateModel
    {
        public ForAutoBuscaPedidoModel NovosDadosRegistro { get; set; }

        public ForAutoBuscaPedidoBaseModel IdentificadorRegistro { get; set; }
    }
}
