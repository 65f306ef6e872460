/*
 * Groups the data checked with DataAnnotations: a batch number and status, Empresa and Revenda,
 * three lists of MovimentoCoafModel, optional dates and response status, and an S/N Retificada
 * flag.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Financeiro.Integracao.Coaf.Comunicacao.Envio
{
    public class SalvarComunicacaoCoafModel
    {
        /// <summary>
        /// Required rejects only null. On a non-nullable value type like this long there is no
        /// null, so a missing value arrives as 0 and passes, and the same holds for StatusLote,
        /// Empresa and Revenda.
        /// </summary>
        [Required(ErrorMessage = "O campo {0} é obrigatório o seu envio")]
        public long Lote { get; set; }
        [Required(ErrorMessage = "O campo {0} é obrigatório o seu envio")]
        public char StatusLote { get; set; }
       
        [Required(ErrorMessage = "O campo {0} é obrigatório o seu envio")]
        public int Empresa { get; set; }

        [Required(ErrorMessage = "O campo {0} é obrigatório o seu envio")]
        public int Revenda { get; set; }

        /// <summary>
        /// On a list, Required rejects null but accepts an empty list. The same applies to
        /// Envolvidos and Enquadramentos.
        /// </summary>
        [Required(ErrorMessage = "O campo {0} é obrigatório o seu envio")]
        public List<MovimentoCoafModel> Ocorrencias { get; set; }

        public DateTime? DataCriacao { get; set; }

        public DateTime? DataEnvio { get; set; }

        public DateTime? DataRetificacao { get; set; }

        public char? StatusResposta { get; set; }

        [Required(ErrorMessage = "O campo {0} é obrigatório o seu envio")]
        public List<MovimentoCoafModel> Envolvidos { get; set; }


        /// <summary>
        /// RegularExpression must match the whole text of the value, so only an uppercase S or N
        /// passes. A null value is not checked and is valid.
        /// </summary>
        [RegularExpression("[SN]", ErrorMessage = "O campo {0} só aceita valores S ou N")]
        public char? Retificada { get; set; }

        [Required(ErrorMessage = "O campo {0} é obrigatório o seu envio")]
        public List<MovimentoCoafModel> Enquadramentos { get; set; }
    }
}
