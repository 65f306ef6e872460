/*
 * Validates an account record: empresa, conta and contaUpdate must be positive, desConta is
 * required and limited to 30 characters, and tipoLcto must be one allowed character.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Veiculo
{
    public class VeiContasDespesasFIRequest
    {
        [Range(1, 999999, ErrorMessage = "Valor permitido dentre 1 e 999999.")]
        [Required]
        public int empresa { get; set; }

        [Range(1, 999, ErrorMessage = "Valor permitido é dentre 1 e 999.")]
        [Required]
        public int conta { get; set; }

        [MaxLength(30, ErrorMessage = "Tamanho permitido da descrição é de no máximo 30 caracteres.")]
        [Required]
        public string desConta { get; set; }

        /// <summary>
        /// Range compares the value as a double, so null passes while 0.5 or any negative amount
        /// fails.
        /// </summary>
        [Range(1.0, 99999999999999999.0, ErrorMessage = "Valor permitido dentre 1 e 99999999999999999.")]
        public decimal? valContaFI { get; set; }
        
        /// <summary>
        /// Null passes, and any single character is allowed.
        /// </summary>
        [MaxLength(1, ErrorMessage = "Tamanho permitido do Tipo Retorno é de no máximo 1 caracter.")]
        public string tipoRetorno { get; set; }

        /// <summary>
        /// Inside the brackets the asterisk is literal; since the whole string must match, only
        /// "C", "D" or "*" pass, and Required rejects null or empty.
        /// </summary>
        [MaxLength(1, ErrorMessage = "Tamanho permitido do Tipo Lancamento é de no máximo 1 caracter.")]
        [Required]
        [RegularExpression("[CD*]", ErrorMessage = "Apenas os caracteres C, D ou * são permitidos.")]
        public string tipoLcto { get; set; }



        [Range(1, 999, ErrorMessage = "Valor permitido dentre 1 e 999.")]
        [Required]
        public int contaUpdate { get; set; }
    }
}
