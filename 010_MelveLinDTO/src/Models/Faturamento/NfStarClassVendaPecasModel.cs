/*
 * Describes a parts sale line together with its salesperson and vehicle, with DataAnnotations
 * limits on each field.
 */
using System;
using System.Text.Json.Serialization;
using MelveLin.Utils;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Faturamento
{
    public class NfStarClassVendaPecasModel
    {
        /// <summary>
        /// Required on value types such as int and char never fails, since they cannot be null. A
        /// Categoria of 0 or a ClassificacaoPeca of '\0' passes, and only the Range attributes
        /// bound the ints.
        /// </summary>
        [Required]
        [Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
        public int Categoria { get; set; }

        /// <summary>
        /// On strings, Required also rejects empty or whitespace text by default, and MaxLength
        /// counts characters, so a 91-character DescricaoPeca fails.
        /// </summary>
        [Required]
        [MaxLength(90)]
        public string DescricaoPeca { get; set; }

        [Required]
        [MaxLength(6)]
        public string Identificacao { get; set; }

        [Required]
        public char ClassificacaoPeca { get; set; }

        [MaxLength(30)]
        public string CodigoPeca { get; set; }

        public char? CodificacaoMb { get; set; }

        public decimal? Quantidade { get; set; }

        public decimal? ValLiquido { get; set; }

        [Required]
        public char Tipo { get; set; }

        [Required]
        public char SubtipoTransacao { get; set; }

        public int? Codigo { get; set; }

        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        public int Vendedor { get; set; }

        [Required]
        [MaxLength(17)]
        public string Chassi { get; set; }

        [Required]
        [MaxLength(20)]
        public string Modelo { get; set; }

        [Required]
        [Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
        public int AnoModelo { get; set; }

        [MaxLength(7)]
        public string Placa { get; set; }
    }
}
