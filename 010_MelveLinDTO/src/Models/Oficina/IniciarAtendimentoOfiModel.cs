/*
 * Input for starting an OfiAtendimento; Contato and Cliente are nullable, so either may be absent.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class IniciarAtendimentoOfiModel
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public long? Contato { get; set; }

        public int? Cliente { get; set; }

        public string Chassi { get; set; }

        public int Usuario { get; set; }

        /// <summary>
        /// The whole string must be S or N; a null value is skipped by this check.
        /// </summary>
        [RegularExpression("[SN]", ErrorMessage = "S -> Sim  N -> Não")]
        public string PerguntaPossuiAgendamentoAberto { get; set; }

        public string AlertaContinuaAtendimento { get; set; }
    }
}
