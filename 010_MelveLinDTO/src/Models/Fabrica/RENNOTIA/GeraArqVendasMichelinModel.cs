/*
 * Describes one sale line for an export file: the reseller id, the sale date as three separate
 * strings, the product id, the quantity and unit price, a long block of customer contact fields,
 * then the seller and receipt identifiers. Every member is a plain settable property, so any
 * formatting, padding or validation happens wherever the class is filled or written.
 */
using MelveLin.Utils.Enums;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA;

public class GeraArqVendasMichelinModel
{
    public string IdErpResell { get; set; }
    /// <summary>
    /// Day, month and year are kept as separate strings; nothing here checks that together they
    /// form a valid date.
    /// </summary>
    public string DaySell { get; set; }
    public string MonthSell { get; set; }
    public string YearSell { get; set; }
    public string IdCaiProduct { get; set; }
    /// <summary>
    /// Quantity and price are double, so fractional amounts fit, and rounding follows binary
    /// floating point until the writer formats them.
    /// </summary>
    public double QuantitySell { get; set; }
    public double UnitPriceProduct { get; set; }

    public string TpCustomer { get; set; }
    public string IdCustomer { get; set; }
    public string NmCustomer { get; set; }
    public string StateCustomer { get; set; }
    public string CityCustomer { get; set; }
    public string ZipCodeCustomer { get; set; }
    public string AddressCustomer { get; set; }
    public string AddressExtraCustomer { get; set; }
    public string NeighborhoodCustomer { get; set; }
    public string PhoneCountryCodeCustomer { get; set; }
    public string PhoneAreaCodeCustomer { get; set; }
    public string PhoneCustomer { get; set; }
    public string CellPhoneCountryCustomer { get; set; }
    public string CellPhoneAreaCodeCustomer { get; set; }
    public string CellPhoneCustomer { get; set; }
    public string EmailCustomer { get; set; }
    public string NmSeller { get; set; }
    public string Additional { get; set; }
    public string NrReceipt { get; set; }
    public string SrReceipt { get; set; }
    public string NrReceiptItem { get; set; }
}
