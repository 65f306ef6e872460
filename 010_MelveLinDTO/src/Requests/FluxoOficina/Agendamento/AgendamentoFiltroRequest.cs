/*
 * Carry the filters for fetching a consultant's or a mechanic's schedule over a date range. Each
 * field is checked with DataAnnotations Required attributes whose error messages are in
 * Portuguese. The mechanic request repeats the combined EmpresaRevenda string and the date range,
 * and adds separate numeric company and dealer codes plus optional filters.
 */
using System;
using System.ComponentModel.DataAnnotations;
using MelveLin.Faturamento.Models;

namespace MelveLin.DTO.Requests.FluxoOficina.Agendamento {
    public class ObterAgendaConsultorRequest {
        [Required(ErrorMessage = "Código da empresa/revenda não informado!")]
        public string EmpresaRevenda { get; set; }

        [Required(ErrorMessage = "Data inicial não informada!")]
        public DateTime DataInicial { get; set; }

        [Required(ErrorMessage = "Data final não informada!")]
        public DateTime DataFinal { get; set; }
    }

    public class ObterAgendaMecanicoRequest {
        [Required(ErrorMessage = "Código da empresa não informado!")]
        public int CodigoEmpresa { get; set; }

        [Required(ErrorMessage = "Código da revenda não informado!")]
        public int CodigoRevenda { get; set; }

        [Required(ErrorMessage = "Código da empresa/revenda não informado!")]
        public string EmpresaRevenda { get; set; }

        [Required(ErrorMessage = "Data inicial não informada!")]
        public DateTime DataInicial { get; set; }

        [Required(ErrorMessage = "Data final não informada!")]
        public DateTime DataFinal { get; set; }

        [Required(ErrorMessage = "'AgendaHyundai' não informada!")]
        public bool AgendaHyundai { get; set; }

        /// <summary>
        /// Optional filters with no Required attribute, so null is accepted.
        /// </summary>
        public string NomeCliente { get; set; }

        public string Placa { get; set; }

        /// <summary>
        /// Nullable, so a request can leave this flag unset.
        /// </summary>
        public char? MenuOcultarHora { get; set; }

        public bool AllDayEvent { get; set; }
    }
}
