/*
 * Model for a part line on a workshop quote, keyed by company, dealer, contact, request and entry
 * number, with quantity, price, discount, allocation and approval fields.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiPecaOrcamentoModel
    {
        /// <summary>
        /// Required cannot reject these non-nullable ints, because they always hold a value; they
        /// only mark the key fields as mandatory.
        /// </summary>
        [Required]
        public int Empresa{ get; set; }
        [Required]
        public int Revenda{ get; set; }
        [Required]
        public long Contato { get; set; }
        /// <summary>
        /// NroOrcamento is nullable, so a line can exist before it has a quote number.
        /// </summary>
        public long? NroOrcamento { get; set; }
        [Required]
        public int NroSolicitacao { get; set; }
        [Required]
        public int NroLancamento { get; set; }
        public string MotivoCancelamento { get; set; }
        public int? RevendaEstoque { get; set; }
        public string Romaneio { get; set; }
        /// <summary>
        /// Situacao is an int here, while the service-order models use a string or char.
        /// </summary>
        public int Situacao { get; set; }
        public int? Kit { get; set; }
        public int? ItemEstoque { get; set; }
        public decimal Quantidade { get; set; }
        /// <summary>
        /// QtdAlocada is nullable and separate from Quantidade, so a line can be requested without
        /// any stock allocated.
        /// </summary>
        public decimal? QtdAlocada { get; set; }
        public decimal ValUnitario { get; set; }
        public decimal? ValDesconto { get; set; }
        public decimal? PerDesconto { get; set; }
        public decimal? ValAjustado { get; set; }
        public string TipoDesconto { get; set; }
        public DateTime? DtaSolicitacao { get; set; }
        public string Descricao { get; set; }
        public long? Aprovacao { get; set; }
    }
}
