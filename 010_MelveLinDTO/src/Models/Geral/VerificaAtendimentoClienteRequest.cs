/*
 * Carries the company, revenda and user, all marked Required, along with the customer,
 * last-contact text, two Pergunta strings and campaign entries.
 */
using MelveLin.DTO.Models.CRM;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Geral
{
    public class VerificaAtendimentoClienteRequest
    {
        [Required]
        public int Empresa { get; set; }

        [Required]
        public int Revenda { get; set; }

        [Required]
        public int Usuario { get; set; }

        /// <summary>
        /// Not required, so an unset customer stays 0.
        /// </summary>
        public int Cliente { get; set; }

        public string UltimoContato { get; set; }

        public string PerguntaPessoaExposta { get; set; }

        public string PerguntaClienteSendoAtendido { get; set; }

        /// <summary>
        /// Stays null unless the caller sets it, since no initializer creates the list.
        /// </summary>
        public List<DadosCampanhaAtualizacaoModel> Campanhas { get; set; }
    }
}
