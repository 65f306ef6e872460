/*
 * Defines the filter for a financial renegotiation query. Empresa and Revenda carry Required,
 * which passes 0 because ints are never null. Every other criterion is nullable and stays null
 * when absent.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Financeiro {
    public class RenegociacaoFinanceiraConsultaRequest {
        [Required]
        public int Empresa { get; set; }

        [Required]
        public int Revenda { get; set; }

        public int? Origem { get; set; }

        public int? Banco { get; set; }

        public int? Departamento { get; set; }

        public long? Titulo { get; set; }

        public DateTime? DataEmissaoInicio { get; set; }

        public DateTime? DataEmissaoFim { get; set; }

        public int? Operacao { get; set; }

        public int? Cliente { get; set; }
    }
}
