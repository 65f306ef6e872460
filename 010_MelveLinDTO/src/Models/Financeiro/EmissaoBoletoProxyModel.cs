/*
 * JSON payloads for issuing boletos and for the follow-up steps of generating them and mailing
 * their PDFs. EmissaoBoletoStoneModel uses snake_case keys for most fields. Receiver and
 * invoicesRelation are left out of the JSON when null, while every other null member is written as
 * null. ReceiverModel cuts the legal name to 50 characters as it is set. EmissaoStoneBoletoFiltro
 * pairs a title key with a finished payload.
 */
using MelveLin.DTO.Responses.OpenBanking;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Financeiro {
    public class EmissaoBoletoStoneModel {
        [JsonProperty("account_id")]
        public string AccountId {
            get;
            set;
        }

        /// <summary>
        /// An int, so any fractional amount must be converted before it is assigned; this type does
        /// no rounding.
        /// </summary>
        [JsonProperty("amount")]
        public int Amount {
            get;
            set;
        }

        /// <summary>
        /// Both dates are plain strings, so no date format is enforced here.
        /// </summary>
        [JsonProperty("expiration_date")]
        public string ExpirationDate {
            get;
            set;
        }

        [JsonProperty("limit_date")]
        public string LimitDate {
            get;
            set;
        }

        [JsonProperty("invoice_type")]
        public string InvoiceType {
            get;
            set;
        }

        [JsonProperty("customer")]
        public CustomerModel Customer {
            get;
            set;
        }

        /// <summary>
        /// The property name is plural but the JSON key is "discount".
        /// </summary>
        [JsonProperty("discount")]
        public List<DiscountModel> Discounts {
            get;
            set;
        }

        [JsonProperty("fine")]
        public FineModel Fine {
            get;
            set;
        }

        [JsonProperty("interest")]
        public InterestModel Interest {
            get;
            set;
        }

        [JsonProperty("receiver", NullValueHandling = NullValueHandling.Ignore)]
        public ReceiverModel Receiver {
            get;
            set;
        }

        /// <summary>
        /// Its key is camelCase, unlike the snake_case keys around it. InvoicesRelation's own
        /// properties carry no JsonProperty, so they serialize under their declared names.
        /// </summary>
        [JsonProperty("invoicesRelation", NullValueHandling = NullValueHandling.Ignore)]
        public InvoicesRelation InvoicesRelation {
            get;
            set;
        }

        [JsonProperty("description")]
        public string Description {
            get;
            set;
        }
    }

    public class ReceiverModel {
        /// <summary>
        /// A backing field, so that the setter can truncate before storing.
        /// </summary>
        private string legalName;

        [JsonProperty("legal_name", NullValueHandling = NullValueHandling.Ignore)]
        public string LegalName {
            get => legalName;
            // Null stays null. Otherwise the range slice keeps the first Min(length, 50)
            // characters: a 60-character name is stored as its first 50, and a 20-character name
            // is kept whole.
            set => legalName = value?[..System.Math.Min(value.Length, 50)];
        }

        [JsonProperty("document", NullValueHandling = NullValueHandling.Ignore)]
        public string Document {
            get;
            set;
        }
    }

    public class GerarBoletosModel {
        public List<string> IDs {
            get;
            set;
        }
    }

    /// <summary>
    /// Inherits the IDs list, so a single request names the boletos and the mail details together.
    /// </summary>
    public class EnviaPDFsModel : GerarBoletosModel {
        public int Empresa {
            get;
            set;
        }

        public int Revenda {
            get;
            set;
        }

        public string Email {
            get;
            set;
        }

        public string Assunto {
            get;
            set;
        }

        public string Mensagem {
            get;
            set;
        }
    }

    public class InvoicesRelation {
        public int Empresa {
            get;
            set;
        }

        public int Revenda {
            get;
            set;
        }

        public long Titulo {
            get;
            set;
        }

        public string Duplicata {
            get;
            set;
        }

        public int Cliente {
            get;
            set;
        }

        public string Tipo {
            get;
            set;
        }

        public long Operacao {
            get;
            set;
        }
    }

    public class EmissaoStoneBoletoFiltro {
        public FinTituloChaveModel TituloChaveModel {
            get;
            set;
        }

        public EmissaoBoletoStoneModel BoletoModel {
            get;
            set;
        }
    }
}
