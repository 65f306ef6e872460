/*
 * Holds mail connection settings and address fields, checked through DataAnnotations length and
 * required rules. A second set prefixed Cac repeats the user, password, host, SSL and port fields
 * and adds a TLS flag, so it describes a separate mail account next to the first one.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Geral
{
    public class DadosConexaoEmail
    {
        [MaxLength(40)]
        public string UsuarioEmail { get; set; }

        [MaxLength(20)]
        public string SenhaEmail { get; set; }

        [MaxLength(50)]
        public string HostEmail { get; set; }

        public int? PortEmail { get; set; }

        public char? UtilizaSslEmail { get; set; }

        [MaxLength(50)]
        public string EmailAgenda { get; set; }
        public char? UtilizaOffice365 { get; set; }

        [MaxLength(40)]
        public string NomeFantasia { get; set; }

        [Required]
        [MaxLength(30)]
        public string Bairro { get; set; }

        /// <summary>
        /// Range does the real checking here, because Required never fails on a non-nullable int.
        /// Negative numbers and values of 1000000 or more are rejected.
        /// </summary>
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Required]
        public int NroEndereco { get; set; }

        [Required]
        [MaxLength(50)]
        public string Endereco { get; set; }

        [Required]
        [MaxLength(30)]
        public string Cidade { get; set; }
        public int? ReadTimeout { get; set; }

        [MaxLength(40)]
        public string CacUsuarioEmail { get; set; }

        [MaxLength(20)]
        public string CacSenhaEmail { get; set; }

        [MaxLength(50)]
        public string CacHostEmail { get; set; }

        public char? CacUtilizaSslEmail { get; set; }

        public char? CacRequerTslEmail { get; set; }

        public int? CacPortEmail { get; set; }
    }
}
