/*
 * Inherits the title key fields from FinTituloChaveModel and adds Operacao, Usuario, Status and
 * DataCancelamento for undoing a renegotiation.
 */
using System;
using MelveLin.DTO.Models.Financeiro;

namespace MelveLin.DTO.Requests.Financeiro
{
    public class DesfazRenegociacaoRequest : FinTituloChaveModel
    {
        public int      Operacao           { get; set; }
        public int      Usuario            { get; set; }
        public string   Status             { get; set; }
        /// <summary>
        /// Non-nullable, so an omitted DataCancelamento reads as DateTime.MinValue.
        /// </summary>
        public DateTime DataCancelamento   { get; set; }
    }
}
