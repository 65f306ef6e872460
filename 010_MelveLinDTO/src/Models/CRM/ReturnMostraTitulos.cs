/*
 * ReturnMostraTitulos carries nullable totals for title, payment, overdue and upcoming amounts,
 * plus an average delay in days, next to a list of title rows. Nothing here computes the totals,
 * so whatever fills the object must keep them consistent with the rows. Each
 * TitulosConsultaHistoricoCliente row holds the amounts, dates, delay and counts for one title.
 */
using System;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.CRM
{
    public class ReturnMostraTitulos
    {
        public double? TotalTitulo { get; set; }
        public double? TotalPagamento { get; set; }

        public double? TotalVencido { get; set; }

        public double? TotalVencer { get; set; }

        public double? MediaDiasAtraso { get; set; }

        /// <summary>
        /// Titulos has no initializer and is null until assigned.
        /// </summary>
        public List<TitulosConsultaHistoricoCliente> Titulos { get; set; }
    }

    public class TitulosConsultaHistoricoCliente
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Titulo { get; set; }
        public string Duplicata { get; set; }
        public string Tipo { get; set; }
        public double? ValorTitulo { get; set; }
        public double? ValorPagamento { get; set; }
        public double? ValorVencido { get; set; }
        public double? ValorVencer { get; set; }
        /// <summary>
        /// DiasAtraso and the two count fields are non-nullable, so they read 0 when unset, unlike
        /// the nullable amounts and dates.
        /// </summary>
        public int DiasAtraso { get; set; }
        public DateTime? DataEmissao { get; set; }
        public DateTime? DataVencimento { get; set; }
        public DateTime? DataPagamento { get; set; }
        public DateTime? PerIni { get; set; }
        public DateTime? PerFim { get; set; }
        public int QtdPgVencidos { get; set; }
        public int QtdPgVencer { get; set; }
        /// <summary>
        /// The Aux strings sit beside the matching DateTime fields, and nothing here keeps the two
        /// in sync.
        /// </summary>
        public string AuxDataEmissao { get; set; }
        public string AuxDataVencimento { get; set; }
        public string AuxDataPagamento { get; set; }
    }
}
