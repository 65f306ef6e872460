/*
 * Carries one integration control record: ids, the entity payload as JSON text, a numeric status
 * with its description, a direction character, a retry count and timestamps. The MaxLength
 * attributes only declare limits for validators or mappers that read them. Nothing in this class
 * checks them.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Responses.Ecommerce
{
    public class ControleConsultaResponse
    {
        public long IdIntcontrole { get; set; }
        public int IdIntegracao { get; set; }
        [MaxLength(100)]
        public string IdEntidade { get; set; }
        [MaxLength(50)]
        public string MessageId { get; set; }
        /// <summary>
        /// Has no MaxLength, unlike the other strings here, so payload length is unbounded at this
        /// level.
        /// </summary>
        public string JsonEntidade { get; set; }
        public int Status { get; set; }
        public char Direcao { get; set; }
        public int IdCanonical { get; set; }
        public DateTime DtaRegistro { get; set; }
        public int NroTentativas { get; set; }
        /// <summary>
        /// Non-nullable, so a record that was never processed holds DateTime.MinValue rather than
        /// null.
        /// </summary>
        public DateTime DtaUltimoProcessamento { get; set; }
        public string AckEnviado { get; set; }
        [MaxLength(100)]
        public string Integracao { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        [MaxLength(100)]
        public string Fila { get; set; }
        [MaxLength(25)]
        public string DescStatus { get; set; }
    }
}
