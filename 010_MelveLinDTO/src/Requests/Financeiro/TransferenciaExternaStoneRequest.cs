/*
 * Defines bodies for Stone transfers. An internal transfer targets an account_code only, while a
 * transfer to another bank adds branch, institution and account type plus the holder entity.
 * TransferenciaStoneRequest pairs a title key with a transfer model, and each subclass attaches
 * one of the two Stone bodies.
 */
using MelveLin.DTO.Models.Financeiro;
using Newtonsoft.Json;
using System;

namespace MelveLin.DTO.Requests.Financeiro
{
    public class TransferenciaContasStoneRequest
    {
        /// <summary>
        /// An int, so the amount carries no fractional part.
        /// </summary>
        [JsonProperty("amount")]
        public int Amount { get; set; }

        [JsonProperty("account_id")]
        public string AccountId { get; set; }

        [JsonProperty("target")]
        public TargetContaStone Target { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        /// <summary>
        /// A null value is still written as "scheduled_to": null, because Newtonsoft includes null
        /// members by default.
        /// </summary>
        [JsonProperty("scheduled_to")]
        public DateTime? ScheduledTo { get; set; }
    }

    public class TargetContaStone
    {
        [JsonProperty("account")]
        public AccountContaStone Account { get; set; }
    }

    public class AccountContaStone
    {
        [JsonProperty("account_code")]
        public string AccountCode { get; set; }
    }

    /// <summary>
    /// Differs from the internal body by its richer target and by having no description field.
    /// </summary>
    public class TransferenciaParaOutrosBancosRequest
    {
        [JsonProperty("amount")]
        public int Amount { get; set; }

        [JsonProperty("account_id")]
        public string AccountId { get; set; }

        [JsonProperty("target")]
        public TargetTransferenciaExternaModel Target { get; set; }

        [JsonProperty("scheduled_to")]
        public DateTime? ScheduledTo { get; set; }
    }

    public class TargetTransferenciaExternaModel
    {
        [JsonProperty("account")] 
        public AccountTransferenciaExternaModel Account { get; set; }

        [JsonProperty("entity")]
        public EntityTransferenciaExternaModel Entity { get; set; }
    }

    public class AccountTransferenciaExternaModel
    {
        [JsonProperty("account_code")]
        public string AccountCode { get; set; }

        [JsonProperty("branch_code")]
        public string BranchCode { get; set; }

        [JsonProperty("institution_code")]
        public string InstitutionCode { get; set; }

        [JsonProperty("account_type")]
        public string AccountType { get; set; }
    }

    public class EntityTransferenciaExternaModel
    {
        [JsonProperty("name")] 
        public string Name { get; set; }

        [JsonProperty("document")]
        public string Document { get; set; }

        [JsonProperty("document_type")]
        public string DocumentType { get; set; }
    }

    /// <summary>
    /// Base for both transfer requests: it carries the title key and the transfer model that the
    /// subclasses share.
    /// </summary>
    public class TransferenciaStoneRequest
    {
        public FinTituloChaveModel FinTituloTransferencia { get; set; }

        public FinTransferenciaModel TransferenciaMelveLin { get; set; }
    }

    /// <summary>
    /// Adds the body for a transfer between accounts to the shared title and transfer data.
    /// </summary>
    public class TransferenciaInternaStoneRequest : TransferenciaStoneRequest
    {
        public TransferenciaContasStoneRequest TransferenciaInternaStone { get; set; }
    }

    /// <summary>
    /// Adds the body for a transfer to another bank to the shared title and transfer data.
    /// </summary>
    public class TransferenciaExternaStoneRequest : TransferenciaStoneRequest
    {
        public TransferenciaParaOutrosBancosRequest TransferenciaExternaStone { get; set; }
    }
}
