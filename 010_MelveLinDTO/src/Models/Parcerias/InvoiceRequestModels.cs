/*
 * Plain data shapes for an invoice exchange: a request made of a sender/target header and a data
 * area keyed by dealer, company, division and ERP order, plus success and failure responses that
 * each pair a status header with a data area. The response types build their nested parts in their
 * constructors, so a new InvoiceInfoResponse or InvoiceInfoFailResponse already has a non-null
 * DataArea and Header. The success data area also starts with an empty invoice list. Invoices nest
 * as InvoiceResponseHeader entries in that list, each holding InvoiceLine items, and the "level"
 * comments mark how deep each field sits in that tree.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Parcerias
{
    public class InvoiceRequestDataArea
    {
        /// <summary>
        /// DealerCode is the only identifier here declared as a non-nullable string; the others are
        /// declared nullable and may be left unset.
        /// </summary>
        public string DealerCode { get; set; }
        public string ? CompanyId { get; set; }
        public string ? DivisionId { get; set; }
        public string ? Locale { get; set; }
        public string? ERPOrderId { get; set; }
        // level0 area
        public string? IntegrationId { get; set; }
        public string? Attribute1 { get; set; }
        public string? Attribute2 { get; set; }


    }

    /// <summary>
    /// Sender is declared non-nullable while Target is nullable, so a request may leave out the
    /// target but is expected to carry the sender.
    /// </summary>
    public class InvoiceRequestHeader
    {

        //level 1
        public InvoiceRequestSender Sender { get; set; }
        public InvoiceRequestTarget? Target { get; set; }

    }

    /// <summary>
    /// No other type in this file refers to InvoiceHeader; it stands apart from the request and
    /// response trees.
    /// </summary>
    public class InvoiceHeader
    {
        public string ReferenceNumber { get; set; }
        public string OriginalReferenceNumber { get; set; }
        public string TransactionType { get; set; }
        public string RecordStart { get; set; }
        public string RecordEnd { get; set; }
        public string InvoiceNumber { get; set; }
        public string BranchCode { get; set; }
    }



    public class InvoiceRequestSender
    {
        public string MessageID { get; set; }
        public string ServiceName { get; set; }
        public string SenderID { get; set; }
    }


    public class InvoiceRequestTarget
    {
        public string TargetID { get; set; }
    }



    public class InvoiceInfoResponse
    {
        /// <summary>
        /// Creating both parts up front lets callers set DataArea and Header fields directly
        /// without null checks.
        /// </summary>
        public InvoiceInfoResponse()
        {
            DataArea = new InvoiceInfoResponseDataArea();
            Header = new InvoiceInfoResponseHeader();



        }
        public InvoiceInfoResponseDataArea DataArea { get; set; }

        public InvoiceInfoResponseHeader Header { get; set; }
    }
    public class InvoiceInfoResponseDataArea
    {
        public InvoiceInfoResponseDataArea()
        {
            // Starting with an empty list means a response with no invoices still has a collection
            // that can be iterated or appended to.
            this.InvoiceHeader = new List<InvoiceResponseHeader>();
            this.SalesForceOrderId = "";
        }

        //level0
        public string DealerCode { get; set; } = "";
        /// <summary>
        /// Unlike the other level0 strings, DistributorCode has no initializer and stays null until
        /// it is set.
        /// </summary>
        public string DistributorCode { get; set; }
        public string SalesForceOrderId { get; set; } = "";
        public string IntegrationId { get; set; } = "";
        public string ERPOrderId { get; set; } = "";


        //ultimo nivel
        public List<InvoiceResponseHeader> InvoiceHeader { get; set; }
    }



    public class InvoiceInfoFailResponse
    {
        /// <summary>
        /// Same setup as InvoiceInfoResponse; the fail shape reuses the success header type, so
        /// Status and ReturnCodeDescription are read the same way for both outcomes.
        /// </summary>
        public InvoiceInfoFailResponse()
        {
            DataArea = new InvoiceInfoFailResponseDataArea();
            Header = new InvoiceInfoResponseHeader();



        }
        public InvoiceInfoFailResponseDataArea DataArea { get; set; }

        public InvoiceInfoResponseHeader Header { get; set; }
    }
    /// <summary>
    /// Carries the same identifiers as the success data area but has no DistributorCode and no
    /// invoices; each field starts as an empty string.
    /// </summary>
    public class InvoiceInfoFailResponseDataArea
    {
        //level0
        public string DealerCode { get; set; } = "";
        public string SalesForceOrderId { get; set; } = "";
        public string IntegrationId { get; set; } = "";
        public string ERPOrderId { get; set; } = "";
    }

    public class InvoiceInfoResponseHeader
    {
        public string Status { get; set; }
        public string ReturnCodeDescription { get; set; }
    }

    public class InvoiceResponseHeader
    {

        //level7
        public string PONumber { get; set; }
        /// <summary>
        /// InvoiceLines has no initializer, so it is null until a list is assigned.
        /// </summary>
        public List<InvoiceLine> InvoiceLines { get; set; }
        public string CurrencyCodeHeader { get; set; }
        public string PaymentType { get; set; }
        public string? Attribute2 { get; set; }
        public string? Attribute1 { get; set; }


        //level5
        public string? InvoiceNumber { get; set; }
        public string InvoiceDate { get; set; }
        public double InvoiceAmount { get; set; }
        public string DueDate { get; set; }
        /// <summary>
        /// InvoiceStatus is a nullable int, so an invoice with no status holds null rather than 0.
        /// </summary>
        public int? InvoiceStatus { get; set; }

    }

    /// <summary>
    /// No type in this file refers to this address shape.
    /// </summary>
    public class InvoiceInfoResponseShippingAddress
    {
        public string LineOne { get; set; }
        public string StateName { get; set; }
        public string CustomerAddressName { get; set; }
        public string PostalCode { get; set; }
        public string LineTwo { get; set; }
        public string CityName { get; set; }
        public string CountryCode { get; set; }

    }

    /// <summary>
    /// A single invoice item, the deepest level of the tree; prices and totals are doubles and
    /// quantities and line numbers are ints.
    /// </summary>
    public class InvoiceLine
    {
        //level9
        public double UnitPrice { get; set; }
        public string PartNumber { get; set; }
        public string CurrencyCodeLine { get; set; }
        // level8

        public int QuantityBackOrdered { get; set; }
        public string Attribute5 { get; set; }
        public double LineTotal { get; set; }
        public string Attribute4 { get; set; }
        public int QuantityRequested { get; set; }
        public string PartDescription { get; set; }
        public string Attribute3 { get; set; }
        public int LineNumber { get; set; }
        public string LineStatus { get; set; }

    }

}
