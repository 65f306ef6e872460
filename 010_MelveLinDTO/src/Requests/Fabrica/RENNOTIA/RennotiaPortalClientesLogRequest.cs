using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Fabrica.RENNOTIA
{
    /// <summary>
    /// Portal log filter. Each code field has a value meaning "all" in the comments below.
    /// </summary>
    public class RennotiaPortalClientesLogRequest
    {
        [Required]
        public int Empresa { get; set; }

        [Required]
        public int Revenda { get; set; }

        /// <summary>
        /// Both period bounds are required and non-nullable.
        /// </summary>
        [Required]
        public DateTime DataInicio { get; set; }

        [Required]
        public DateTime DataFim { get; set; }

        /// <summary>
        /// S para sucesso
        /// N para falha
        /// T para todas
        /// </summary>
        [Required]
        [RegularExpression("[SNT]", ErrorMessage ="Apenas os caracteres S, N ou T são permitidos")]
        public string Sucesso { get; set; }

        /// <summary>
        /// 0 = pesquisa
        /// 1 = comunicados
        /// 2 = OS
        /// 4 = todos
        /// </summary>
        [Required]
        public int Canonico { get; set; }

        /// <summary>
        /// 1 = enviada
        /// 2 = recebida
        /// 3 = todos
        /// </summary>
        [Required]
        public int MensagemDirecao { get; set; }

        /// <summary>
        /// No code list is given for this status.
        /// </summary>
        [Required]
        public int MensagemStatus { get; set; }

        /// <summary>
        /// 1 = email
        /// 2 = sms
        /// 3 = todos
        /// </summary>
        [Required]
        public int MensagemTipo { get; set; }

    }
}
