/*
 * Carries optional contact-scheduling data: preferred time, period and phone, a contact person, a
 * next-contact date, and three area-code and number pairs.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class CacContatoTelefonesAux
    {
        public DateTime? MelhorHorario { get; set; }
        public char? MelhorPeriodo { get; set; }
        public int? MelhorTelefone { get; set; }
        /// <summary>
        /// MaxLength lets null pass, so only a string longer than 40 characters fails when
        /// validated.
        /// </summary>
        [MaxLength(40)] public string PessoaContato { get; set; }
        public DateTime? DtaNovoContato { get; set; }
        public int? Ddd1 { get; set; }
        public long? Telefone1 { get; set; }
        public int? Ddd2 { get; set; }
        public long? Telefone2 { get; set; }
        public int? Ddd3 { get; set; }
        public long? Telefone3 { get; set; }
    }
}
