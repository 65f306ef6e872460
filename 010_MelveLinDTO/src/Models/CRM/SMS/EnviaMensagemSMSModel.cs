/*
 * Request shapes for sending SMS messages, checked through data annotation attributes. Range
 * bounds are inclusive, and both Range and MaxLength treat a null value as valid, so nullable
 * members pass when absent. EnviaSmsSelecionadosModel wraps a batch of contacts for one empresa
 * and revenda, plus a list that is kept out of JSON.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.CRM.SMS
{
    public class EnviaMensagemSMSModel
    {
        [Range(1, 6, ErrorMessage = "Número da empresa precisa estar dentre 1 e 6.")]
        public int Empresa { get; set; }

        [Range(1, 2, ErrorMessage = "Número da revenda precisa estar dentre 1 e 2.")]
        public int Revenda { get; set; }

        /// <summary>
        /// Contato is held to 1 through 6, the same bound as Empresa, so any contact number above 6
        /// fails validation.
        /// </summary>
        [Range(1, 6, ErrorMessage = "Número da contato precisa estar dentre 1 e 6.")]
        public int Contato { get; set; }

        [Range(0, 8, ErrorMessage = "Número da sms precisa estar dentre 0 e 8.")]
        public int? SMS { get; set; }

        /// <summary>
        /// Inclusive bounds: 55 and 999 pass, 1000 and -1 fail, and null passes.
        /// </summary>
        [Range(0, 999, ErrorMessage = "Número da PaisCelularSMS precisa ter no máximo 3 dígitos.")]
        public int? PaisCelularSMS { get; set; }

        [Range(0, 999, ErrorMessage = "Número da DDDCelularSMS precisa ter no máximo 3 dígitos.")]
        public int? DDDCelularSMS { get; set; }

        /// <summary>
        /// Range checks the numeric value, so the upper bound is the largest number with 10
        /// digits.
        /// </summary>
        [Range(0, 9999999999, ErrorMessage = "Número da CelularSMS precisa ter no máximo 10 dígitos.")]
        public long CelularSMS { get; set; }

        /// <summary>
        /// MaxLength counts characters, so a string of 300 characters passes and one of 301 fails.
        /// </summary>
        [MaxLength(300, ErrorMessage = "Tamanho máximo é de 300 caracteres.")]
        public string? DestinoSMS { get; set; }

        [MaxLength(3, ErrorMessage = "Tamanho máximo é de 3 caracteres.")]
        public string? StatusSMS { get; set; }

        [MaxLength(1, ErrorMessage = "Tamanho máximo é de 1 caracteres.")]
        public string? TipoSMS { get; set; }

        [MaxLength(70, ErrorMessage = "Tamanho máximo é de 70 caracteres.")]
        public string? Nome { get; set; }

        public DateTime DtaContato { get; set; }

        [Range(0, 10, ErrorMessage = "Número da Providencia precisa estar dentre 0 e 10.")]
        public long Providencia { get; set; }

        [MaxLength(70, ErrorMessage = "Tamanho máximo é de 70 caracteres.")]
        public string Origem { get; set; }

        [MaxLength(12, ErrorMessage = "Tamanho máximo é de 12 caracteres.")]
        public string DesOrigem { get; set; }

        [MaxLength(1, ErrorMessage = "Tamanho máximo é de 1 caracteres.")]
        public string Grava { get; set; }
    }


    /// <summary>
    /// [Required] never fails on the int members, since they default to 0. On Contatos it rejects
    /// null, but an empty list passes.
    /// </summary>
    public class EnviaSmsSelecionadosModel
    {
        [Required]
        public int Empresa { get; set; }

        [Required]
        public int Revenda { get; set; }

        [Required]
        public List<EnviaSmsContatoModel> Contatos { get; set; }

        /// <summary>
        /// Newtonsoft.Json skips this member in both directions, so it is never read from or
        /// written to JSON and stays null unless code fills it.
        /// </summary>
        [JsonIgnore]
        public List<long> ListaContatos { get; set; }
    }
}
