/*
 * Revenda registry data: corporate name, address and number, district, postal code, state, city,
 * CNPJ, optional state registration and a client code. Every member except InscEstadual and
 * Cliente is Required.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class RetornoGerRevenda
    {
        [Required]
        [MaxLength(50)]
        public string RazaoSocial { get; set; }
        [Required]
        [MaxLength(50)]
        public string Endereco { get; set; }
        /// <summary>
        /// NroEndereco accepts 0 through 999999 inclusive.
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int NroEndereco { get; set; }
        [Required]
        [MaxLength(30)]
        public string Bairro { get; set; }
        /// <summary>
        /// Cep allows up to eight digits, but as an int it drops leading zeros, so 01234567 is
        /// stored as 1234567 and must be padded to eight for display.
        /// </summary>
        [Required]
        [Range(0, 99999999, ErrorMessage = "Campo pode ter no máximo de 8 digitos")]
        public int Cep { get; set; }
        [Required]
        [MaxLength(2)]
        public string Uf { get; set; }
        [Required]
        [MaxLength(30)]
        public string Cidade { get; set; }
        /// <summary>
        /// Cnpj is a string capped at 14 characters, which keeps its leading zeros.
        /// </summary>
        [Required]
        [MaxLength(14)]
        public string Cnpj { get; set; }
        [MaxLength(20)]
        public string InscEstadual { get; set; }
        public int Cliente { get; set; }
    }
}
