/*
 * Gathers scheduling data about a client and a vehicle: identity, contact numbers, family and
 * model, years, mileage, plate, the scheduled date, a note and an optional cancellation reason
 * code.
 */
using MelveLin.Utils;
using System;

namespace MelveLin.DTO.Models.Fabrica.Lorneren
{
    public class DadosAgendamento
    {
        public int? Cliente { get; set; }

        public string NomeCliente { get; set; }

        public string TipoCliente { get; set; }

        public string CPF { get; set; }

        public string CNPJ { get; set; }

        public string Email { get; set; }

        /// <summary>
        /// Area code and number are split into separate nullable fields for both the mobile and the
        /// landline, so either part may be missing on its own.
        /// </summary>
        public int? DddCelular { get; set; }

        public long? Celular { get; set; }

        public int? DddTelefone { get; set; }

        public long? Telefone { get; set; }

        public int? Familia { get; set; }

        public string DesFamilia { get; set; }

        public string? Modelo { get; set; }

        public string DesModelo { get; set; }

        public int? AnoModelo { get; set; }

        public int? AnoFabricacao { get; set; }

        public string Versao { get; set; }

        public int? KmAtual { get; set; }

        public string Placa { get; set; }

        /// <summary>
        /// This is the only non-nullable date, and it holds DateTime.MinValue when not set.
        /// </summary>
        public DateTime DtaAgendamento { get; set; }

        public string? Observacao { get; set; }

        public int? MotivoCancelamentoAgenda { get; set; }
    }
}
