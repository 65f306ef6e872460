/*
 * Dependent data: required name, optional CPF, identity, birth date, employer, role and two income
 * amounts.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class RetornaDependente
    {
        [Required]
        [MaxLength(70)]
        public string Nome { get; set; }
        /// <summary>
        /// Cpf is a nullable long, so leading zeros are dropped and must be padded back when it is
        /// shown as a document.
        /// </summary>
        public long? Cpf { get; set; }
        [MaxLength(15)]
        public string Identidade { get; set; }
        public DateTime? DtaNascimento { get; set; }
        [MaxLength(50)]
        public string EmpregoAtual { get; set; }
        [MaxLength(30)]
        public string Cargo { get; set; }
        public decimal? RendaMensal { get; set; }
        public decimal? OutrosRendimentos { get; set; }       
    }
}
