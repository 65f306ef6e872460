/*
 * Contact-update payload with up to three optional DDD/number phone pairs and preferred-time
 * fields. SalvarAgendamentoConsultorContato inherits it, so all these fields also travel inside
 * that request.
 */
using System;

namespace MelveLin.DTO.Models.Oficina
{
    public class AtualizarContatoSalvaOsModel
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public long Contato { get; set; }

        public string PessoaContato { get; set; }

        /// <summary>
        /// Non-nullable, so an omitted value stays DateTime.MinValue rather than null.
        /// </summary>
        public DateTime MelhorHorario { get; set; }

        public int? MelhorTelefone { get; set; }

        public int? DddTelefone1 { get; set; }

        public int? Telefone1 { get; set; }

        public int? DddTelefone2 { get; set; }

        public int? Telefone2 { get; set; }

        public int? DddTelefone3 { get; set; }

        public int? Telefone3 { get; set; }

        public string MelhorPeriodo { get; set; }
    }
}
