using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Recapagem
{
    /// <summary>
    /// Request para consultar os logs de integração do sos
    /// </summary>
    public class JunLogRequest
    {
        /// <summary>
        /// Empresa do usuario do DMS
        /// </summary>
        [Required]
        public int Empresa { get; set; }

        /// <summary>
        /// Revenda do usuario do DMS
        /// </summary>
        [Required]
        public int Revenda { get; set; }

        /// <summary>
        /// Data de inicio filtro da data que a mensagem foi enviada
        /// </summary>
        [Required]
        public DateTime DataInicio { get; set; }

        /// <summary>
        /// Data de fim filtro da data que a mensagem foi enviada
        /// </summary>
        [Required]
        public DateTime DataFim { get; set; }

        /// <summary>
        /// Filtro se a mensagem foi delivery ou constatada
        /// </summary>
        [Required]
        [RegularExpression("[SNT]", ErrorMessage = "Apenas os caracteres S, N ou T são permitidos")]
        public string Sucesso { get; set; }

        /// <summary>
        /// Codigo do canonico na base de dados
        /// </summary>
        [Required]
        public int Canonico { get; set; }

        /// <summary>
        /// Númerico da direção da mensagem
        /// </summary>
        [Required]
        public int MensagemDirecao { get; set; }

        /// <summary>
        /// Númerico do status da mensagem
        /// </summary>
        [Required]
        public int MensagemStatus { get; set; }

        /// <summary>
        /// Númerico do tipo da mensagem
        /// </summary>
        [Required]
        public int MensagemTipo { get; set; }
    }
}
