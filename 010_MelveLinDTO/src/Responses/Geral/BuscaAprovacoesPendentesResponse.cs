/*
 * One row of a listing, constrained by data annotations: Range bounds on the codes and MaxLength
 * caps on the text. Amounts are decimal while the percentage fields are strings, and nothing here
 * derives one from the other.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Responses.Geral
{
    public class BuscaAprovacoesPendentesResponse
    {
        /// <summary>
        /// Range(0, 999999) allows at most six digits and no sign, so both 1234567 and -1 fail
        /// validation.
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }

        /// <summary>
        /// Range on a string makes the validator parse the text as a number, so "123" passes while
        /// "12345678901" and non-numeric text fail. Required covers null and empty input.
        /// </summary>
        [Required]
        [Range(0, 9999999999d, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        public string CodigoAprovacao { get; set; }
        public string CodigoOs { get; set; }
        public DateTime DataEmissaoOs { get; set; }
        [MaxLength(70)]
        public string NomeCliente { get; set; }
        [MaxLength(7)]
        public string Placa { get; set; }
        [MaxLength(100)]
        public string Veiculo { get; set; }
        [MaxLength(40)]
        public string NomeConsultor { get; set; }
        public string PorcentagemPecasSolicitado { get; set; }
        public string PerAprovado { get; set; }
        public decimal ValorPecasSolicitado { get; set; }
        public decimal ValAprovado { get; set; }
        public string PorcentagemServicosSolicitado { get; set; }
        public string PerAprovadoMo { get; set; }
        public decimal ValorServicosSolicitado { get; set; }
        public decimal ValAprovadoMo { get; set; }
        [MaxLength(4000)]
        public string ObsIda { get; set; }

        /// <summary>
        /// The same string-parsed Range check as CodigoAprovacao, bounded at 9999, so a five-digit
        /// value fails.
        /// </summary>
        [Required]
        [Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
        public string CodigoFuncao { get; set; }
        [MaxLength(100)]
        public string DescricaoFuncao { get; set; }


    }
}
