/*
 * Declares DataAnnotations rules for the canalAcesso update, which apply only when a validator
 * runs them; an unset int stays 0, and each Range rejects 0.
 */
using Newtonsoft.Json.Schema;
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.CRM
{
    public class CacCanalAcessoRequest 
    {
        [Required]
        [Range(1, 999999, ErrorMessage = "Número da empresa precisa estar dentre 1 e 999999.")]
        public int empresa { get; set; }

        [Required]
        [Range(1, 9999, ErrorMessage = "Número do Canal de Acesso precisa estar dentre 1 e 9999")]
        public int canalAcesso { get; set; }

        [Required]
        [Range(1, 9999, ErrorMessage = "Número do Canal de Acesso precisa estar dentre 1 e 9999")]
        public int canalAcessoUpdate { get; set; }

        [Required]
        [MaxLength(40, ErrorMessage = "Máximo de 40 caracteres permitido.")]
        public string desCanalAcessoUpdate { get; set; }

        /// <summary>
        /// A null value skips this check; otherwise the char must match S or N whole and
        /// case-sensitively, so 's' fails.
        /// </summary>
        [RegularExpression("[SN]", ErrorMessage = "Apenas os caracteres S ou N são permitidos.")]
        public char? ativoUpdate { get; set; }

    }
}
