/*
 * Groups two sets of mail server settings with a name, an agenda address and a postal address,
 * under DataAnnotations limits. The plain set and the Cac-prefixed set are separate fields. Only
 * the four address fields are Required.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.CRM
{
    public class DadosEnvioEmail
    {
        [MaxLength(40)]
        public String UsuarioEmail { get; set; }
        [MaxLength(20)]
        public String SenhaEmail { get; set; }
        [MaxLength(50)]
        public String HostEmail { get; set; }
        public Int32? PortEmail { get; set; }
        /// <summary>
        /// The Char? flags hold single characters with no allowed values declared, so any character
        /// or null passes validation.
        /// </summary>
        public Char? UtilizaSslEmail { get; set; }
        public Char? UtilizaOffice365 { get; set; }
        public Int32? ReadTimeout { get; set; }
        [MaxLength(40)]
        public String NomeFantasia { get; set; }
        [MaxLength(50)]
        public String EmailAgenda { get; set; }
        [Required, MaxLength(30)]
        public String Bairro { get; set; }
        /// <summary>
        /// The range allows at most six digits. For example, 999999 passes and 1000000 fails with
        /// the given message. Because the Int32 cannot be null, Required never fails here, and 0 is
        /// accepted.
        /// </summary>
        [Required, Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public Int32 NroEndereco { get; set; }
        [Required, MaxLength(50)]
        public String Endereco { get; set; }
        [Required, MaxLength(30)]
        public String Cidade { get; set; }
        /// <summary>
        /// These Cac-prefixed fields mirror the plain ones above, with their own length limits.
        /// CacRequerTslEmail has no plain counterpart.
        /// </summary>
        [MaxLength(40)]
        public String CacUsuarioEmail { get; set; }
        [MaxLength(20)]
        public String CacSenhaEmail { get; set; }
        [MaxLength(50)]
        public String CacHostEmail { get; set; }
        public Char? CacUtilizaSslEmail { get; set; }
        public Char? CacRequerTslEmail { get; set; }
        public Int32? CacPortEmail { get; set; }
    }
}
