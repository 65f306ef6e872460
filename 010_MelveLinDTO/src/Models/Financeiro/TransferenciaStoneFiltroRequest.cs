/*
 * Filter criteria for listing transfers: Empresa, emission and scheduling date ranges, entry and
 * exit Revenda and Banco, a status list, and two one-letter switches checked by DataAnnotations.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using MelveLin.DTO.Requests.Financeiro;

namespace MelveLin.DTO.Models.Financeiro
{
    public class TransferenciaStoneFiltroRequest
    {
        public int Empresa { get; set; }

        public DateTime? DataEmissaoIni { get; set; }

        public DateTime? DataEmissaoFim { get; set; }

        public DateTime? DataAgendamentoIni { get; set; }

        public DateTime? DataAgendamentoFim { get; set; }

        public int? RevendaEntrada { get; set; }

        public int? RevendaSaida { get; set; }

        public int? BancoEntrada { get; set; }

        public int? BancoSaida { get; set; }

        public List<string> Status { get; set; }

        /// <summary>
        /// Neither switch is Required, and RegularExpressionAttribute passes null, so null is
        /// valid; any value given must be exactly one of the listed letters.
        /// </summary>
        [RegularExpression("[SNA]", ErrorMessage = "É permitida apenas as letras S = Sim, N = Não ou A = Ambas.")]
        [StringLength(1)]
        public string? Compensado { get; set; }

        [RegularExpression("[IEA]", ErrorMessage = "É permitida apenas as letras I = Transferência Interna, E = Transferência Externa ou A = Ambas.")]
        [StringLength(1)]
        public string Tipo { get; set; }
    }
}
