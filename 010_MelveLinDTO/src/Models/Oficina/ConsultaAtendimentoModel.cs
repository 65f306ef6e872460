/*
 * Row model for one atendimento: identity, dates, vendedor, vehicle data, Situacao, Valor and a
 * Sel flag.
 */
using System;

namespace MelveLin.DTO.Models.Oficina
{
    public class ConsultaAtendimentoModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public DateTime DtaContato { get; set; }
        public string Nome { get; set; }
        public int? Vendedor { get; set; }
        public string? NomeVendedor { get; set; }
        public string Placa { get; set; }
        public string? Modelo { get; set; }
        public int Situacao { get; set; }
        /// <summary>
        /// DtaValidade, NroDias and DtaAgendamento are nullable, so rows without them read as null.
        /// </summary>
        public DateTime? DtaValidade { get; set; }
        public int? NroDias { get; set; }
        public decimal Valor { get; set; }
        public DateTime? DtaAgendamento { get; set; }
        /// <summary>
        /// Sel is false by default; RealizaCancelamentoAtendimentoRequest carries a list of these
        /// models.
        /// </summary>
        public bool Sel { get; set; }
    }
}
