/*
 * Binds a listing reply whose property names are written in the same snake_case as its JSON keys,
 * so they match without attributes. ListaBoletosDDAResponse holds a CursorModel for paging and a
 * list of DatumModel. Each DatumModel nests a Details, which holds BeneficiaryModel, Customer,
 * Payer and Receiver data, a list of Discount terms, and single Fine and Interest terms.
 */
using System;
using System.Collections.Generic;

namespace MelveLin.DTO.Responses.OpenBanking
{
    public class ListaBoletosDDAResponse
    {
        public CursorModel cursor { get; set; }
        public List<DatumModel> data { get; set; }
    }

    public class BeneficiaryModel
    {
        public string beneficiary_address { get; set; }
        public string beneficiary_city { get; set; }
        public string beneficiary_document { get; set; }
        public string beneficiary_document_type { get; set; }
        public string beneficiary_legal_name { get; set; }
        public string beneficiary_state { get; set; }
        public string beneficiary_trade_name { get; set; }
        public string beneficiary_zipcode { get; set; }
    }

    /// <summary>
    /// Unlike Cursor in ListaBoletoStoneResponse.cs, after and before are strings here, and
    /// total_count is included.
    /// </summary>
    public class CursorModel
    {
        public string after { get; set; }
        public string before { get; set; }
        public int limit { get; set; }
        public int total_count { get; set; }
    }

    /// <summary>
    /// These types share a namespace with Beneficiary, CustomerModel, FineModel and the other types
    /// in ListaBoletosStoneResponse.cs. The short names here (Customer, Details, Discount, Fine,
    /// Interest, Payer, Receiver) must stay distinct from those.
    /// </summary>
    public class Customer
    {
        public string customer_document { get; set; }
        public string customer_document_type { get; set; }
        public string customer_legal_name { get; set; }
        public string customer_trade_name { get; set; }
    }

    public class DatumModel
    {
        /// <summary>
        /// Steps that may not have happened yet (approval requested, paid, refusal) are DateTime?.
        /// By contrast, expiration_date, inserted_at and updated_at are non-nullable, so a JSON
        /// null in any of them fails deserialization.
        /// </summary>
        public DateTime? approval_requested_at { get; set; }
        public object approved_at { get; set; }
        public string barcode { get; set; }
        public Details details { get; set; }
        public string document { get; set; }
        /// <summary>
        /// document_id is a string at this level, while Details.document_id is a long, so the same
        /// key is read as text here and as a number inside details.
        /// </summary>
        public string document_id { get; set; }
        public DateTime expiration_date { get; set; }
        public string id { get; set; }
        public DateTime inserted_at { get; set; }
        public object internal_payment_id { get; set; }
        public string invoice_type { get; set; }
        public bool is_expired { get; set; }
        public string issuance_date { get; set; }
        public DateTime? paid_at { get; set; }
        public string payable_without_costs { get; set; }
        /// <summary>
        /// Nullable ints, so an absent institution code or ISPB stays null instead of reading as 0.
        /// </summary>
        public int? payment_receiver_institution_code { get; set; }
        public int? payment_receiver_institution_ispb { get; set; }
        public DateTime? refusal_requested_at { get; set; }
        public DateTime? refused_at { get; set; }
        public string situation { get; set; }
        public string status { get; set; }
        public DateTime updated_at { get; set; }
        public string writable_line { get; set; }
    }

    public class Details
    {
        public bool accepts_partial_payment { get; set; }
        public BeneficiaryModel beneficiary { get; set; }
        public string calculation_model_type { get; set; }
        public string currency_code { get; set; }
        public Customer customer { get; set; }
        public List<Discount> discounts { get; set; }
        public string divergent_amount_auth_type { get; set; }
        /// <summary>
        /// These two ids are long, so values wider than int still fit, but a JSON null for either
        /// fails deserialization.
        /// </summary>
        public long document_id { get; set; }
        public long document_reference_id { get; set; }
        public string expiration_date { get; set; }
        /// <summary>
        /// face_value and rebate_value are decimal, which keeps decimal places exact, unlike the
        /// int Amount of the other slip replies.
        /// </summary>
        public decimal face_value { get; set; }
        public Fine fine { get; set; }
        public Interest interest { get; set; }
        public string issuance_date { get; set; }
        public object number_of_partials { get; set; }
        public string our_number { get; set; }
        public Payer payer { get; set; }
        public bool payment_blocked { get; set; }
        public string payment_limit_date { get; set; }
        public int? protest_days_count { get; set; }
        public decimal rebate_value { get; set; }
        public object receipts { get; set; }
        public Receiver receiver { get; set; }
        public string recipient_participant_code { get; set; }
        public int recipient_participant_ispb { get; set; }
        public string situation_code { get; set; }
        public DateTime situation_datetime { get; set; }
        public bool title_negociated { get; set; }
        public int title_payment_type { get; set; }
        public int updated_sequence_number { get; set; }
        public string wallet_code { get; set; }
    }

    public class Discount
    {
        public string code { get; set; }
        /// <summary>
        /// Discount, Fine and Interest each carry a code and a percentage_value kept as text, so
        /// any caller that needs a number must parse the percentage itself.
        /// </summary>
        public string percentage_value { get; set; }
    }

    public class Fine
    {
        public string code { get; set; }
        public string percentage_value { get; set; }
    }

    public class Interest
    {
        public string code { get; set; }
        public string percentage_value { get; set; }
    }

    public class Payer
    {
        public string payer_document { get; set; }
        public string payer_document_type { get; set; }
        public string payer_legal_name { get; set; }
        public string payer_trade_name { get; set; }
    }

    public class Receiver
    {
        public string receiver_document { get; set; }
        public string receiver_document_type { get; set; }
        public string receiver_legal_name { get; set; }
    }
}
