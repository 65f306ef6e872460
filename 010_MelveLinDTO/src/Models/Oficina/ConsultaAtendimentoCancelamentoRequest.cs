/*
 * Filter request with three Required keys and nullable criteria, including date ranges given as
 * Ini and Fim pairs.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class ConsultaAtendimentoCancelamentoRequest
    {
        /// <summary>
        /// Required cannot reject these ints, because an omitted value still arrives as 0.
        /// </summary>
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        [Required]
        public int Usuario { get; set; }
        public int? Atendimento { get; set; }
        public int? Cliente { get; set; }
        public string? Placa { get; set; }
        /// <summary>
        /// VendedoresSelecionados is a single string rather than a list, and it has no validation
        /// attribute.
        /// </summary>
        public string VendedoresSelecionados { get; set; }
        public DateTime? DtaAtendimentoIni { get; set; }
        public DateTime? DtaAtendimentoFim { get; set; }
        public DateTime? DtaValidadeIni { get; set; }
        public DateTime? DtaValidadeFim { get; set; }
        /// <summary>
        /// A nullable char, so besides any character it can also hold null.
        /// </summary>
        public char? CkbAtendimentoVencido { get; set; }
        public int? NroDias { get; set; }
    }
}
