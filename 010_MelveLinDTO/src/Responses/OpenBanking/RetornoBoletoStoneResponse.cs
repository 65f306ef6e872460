/*
 * Deserializes a boleto record with Newtonsoft.Json, binding snake_case keys through JsonProperty
 * to scalar fields and to nested objects for beneficiary, customer, discounts, fine and interest.
 * Some dates are typed as DateTime and others are kept as strings, so callers parse the string
 * ones themselves.
 */
namespace MelveLin.DTO.Responses.OpenBanking;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;



public class RetornoBoletoStoneResponse
{
    [JsonProperty("account_id")]
    public string AccountId { get; set; } = default!;

    [JsonProperty("amount")]
    public int Amount { get; set; } = default!;

    [JsonProperty("barcode")]
    public string Barcode { get; set; } = default!;

    [JsonProperty("beneficiary")]
    public Beneficiary Beneficiary { get; set; } = default!;

    /// <summary>
    /// A non-nullable DateTime, so a missing key leaves DateTime.MinValue instead of null.
    /// </summary>
    [JsonProperty("created_at")]
    public DateTime CreatedAt { get; set; } = default!;

    [JsonProperty("created_by")]
    public string CreatedBy { get; set; } = default!;

    [JsonProperty("customer")]
    public CustomerModel Customer { get; set; } = default!;

    /// <summary>
    /// Null when the key is absent; an empty JSON array gives an empty list.
    /// </summary>
    [JsonProperty("discounts")]
    public List<DiscountModel> Discounts { get; set; } = default!;

    /// <summary>
    /// The expiration, issuance and limit dates stay as received text; no date parsing happens
    /// here.
    /// </summary>
    [JsonProperty("expiration_date")]
    public string ExpirationDate { get; set; } = default!;

    [JsonProperty("fee")]
    public int Fee { get; set; } = default!;

    [JsonProperty("fine")]
    public FineModel Fine { get; set; } = default!;

    [JsonProperty("id")]
    public string Id { get; set; } = default!;

    [JsonProperty("interest")]
    public InterestModel Interest { get; set; } = default!;

    [JsonProperty("invoice_type")]
    public string InvoiceType { get; set; } = default!;

    [JsonProperty("issuance_date")]
    public string IssuanceDate { get; set; } = default!;

    [JsonProperty("limit_date")]
    public string LimitDate { get; set; } = default!;

    [JsonProperty("our_number")]
    public string OurNumber { get; set; } = default!;

    /// <summary>
    /// Typed as object, so Newtonsoft.Json fills it with a JObject or JArray for structured values,
    /// a primitive for scalars, or null.
    /// </summary>
    [JsonProperty("receiver")]
    public object Receiver { get; set; } = default!;

    [JsonProperty("registered_at")]
    public DateTime? RegisteredAt { get; set; } = default!;

    [JsonProperty("settled_at")]
    public DateTime? SettledAt { get; set; } = default!;

    [JsonProperty("status")]
    public string Status { get; set; } = default!;

    [JsonProperty("writable_line")]
    public string WritableLine { get; set; } = default!;

    [JsonProperty("description")]
    public string Description { get; set; } = default!;
}
