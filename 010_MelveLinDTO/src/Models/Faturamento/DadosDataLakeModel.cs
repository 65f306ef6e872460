/*
 * Holds per-store data lake access settings together with the store's identity. Only Cnpj and
 * Marca are Required.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Faturamento
{
    public class DadosDataLakeModel
    {
        public char AmbienteDataLake { get; set; }


        [MaxLength(length: 300)]
        public string URLApiDatalake { get; set; }

        [MaxLength(length: 40)]
        public string UsrDatalake { get; set; }

        [MaxLength(length: 40)]
        public string PwdDatalake { get; set; }

        [MaxLength(length: 300)]
        public string DmnDatalake { get; set; }

        /// <summary>
        /// The limit of 14 matches an unmasked CNPJ's digit count, so a value written with dots,
        /// slash and dash, which is 18 characters, fails.
        /// </summary>
        [Required]
        [MaxLength(length: 14)]
        public string Cnpj { get; set; }

        [Required]
        [MaxLength(length: 4)]
        public string Marca { get; set; }

        [MaxLength(length: 40)]
        public string NomeFantasia { get; set; }

        public int? CodMunicipio { get; set; }

    }
}
