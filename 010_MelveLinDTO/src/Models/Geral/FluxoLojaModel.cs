/*
 * Data shape for a store flow period. It holds required Empresa and Revenda keys, an optional
 * Vendedor, a Nome capped at 50 characters, counter fields, and summary objects typed from the
 * Faturamento models namespace.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using MelveLin.DTO.Models.Faturamento;

namespace MelveLin.DTO.Models.Geral
{
    public class FluxoLojaModel
    {
        /// <summary>
        /// [Required] on an int passes for 0 as well, because a value type is never null.
        /// </summary>
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        public int? Vendedor { get; set; }
        /// <summary>
        /// MaxLength is checked only where DataAnnotations validation runs, and a null Nome passes
        /// it.
        /// </summary>
        [MaxLength(50)]
        public string Nome { get; set; }
        public int Usuario { get; set; }
        /// <summary>
        /// Some counters are ints and others are strings. The string counters hold whatever text
        /// the filler sets, so arithmetic on them needs parsing first.
        /// </summary>
        public int CnpTel { get; set; }
        public int CnpWeb { get; set; }
        public int CpOrigemTel { get; set; }
        public string CpOrigemWeb { get; set; }
        public string CpOrigemEspontaneo { get; set; }
        public string CpOrigemRetorno { get; set; }
        public string Td { get; set; }
        public string Negociacao { get; set; }
        public string VendasQtd { get; set; }
        public string VendasTel { get; set; }
        public string VendasEntregas { get; set; }
        public string VendasProrrogadas { get; set; }
        public string AtivoQtd { get; set; }
        public string ReceptivoQtd { get; set; }
        public string VendasTotais { get; set; }

        /// <summary>
        /// The store summary of the period (ObterFluxoLoja): one line per salesperson, then the
        /// use of contacts, sales and visits over the answered contacts.
        /// </summary>
        public List<AproveitamentoVendedorModel> aproveitamentoVendedor { get; set; }
        /// <summary>
        /// None of the summary members, including the list above, is initialised. Each one reads
        /// null until a caller sets it.
        /// </summary>
        public AproveitamentoContatosModel AproveitamentoContatos { get; set; }
        public AproveitamentoVendasModel AproveitamentoVendas { get; set; }
        public AproveitamentoVistasModel AproveitamentoVistas { get; set; }
    }
}
