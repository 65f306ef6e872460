/*
 * Client data with delivery address, identity documents, contact, personal and residence details,
 * parents, employment and income. Every string has a MaxLength, which fails validation when
 * exceeded but lets null through, and only Nome is Required.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class RetornaCliente
    {
        /// <summary>
        /// Required also rejects empty and whitespace-only names, and a 71-character name fails
        /// MaxLength(70).
        /// </summary>
        [Required]
        [MaxLength(70)]
        public string Nome { get; set; }
        [MaxLength(70)]
        public string LogradouroEntrega { get; set; }
        [MaxLength(60)]
        public string ComplementoEntrega { get; set; }
        [MaxLength(50)]
        public string BairroEntrega { get; set; }
        /// <summary>
        /// UfEntrega may hold at most two characters, and shorter values still pass.
        /// </summary>
        [MaxLength(2)]
        public string UfEntrega { get; set; }
        public int? CepEntrega { get; set; }
        [MaxLength(50)]
        public string MunicipioEntrega { get; set; }
        /// <summary>
        /// Cpf, Telefone and Celular are long? because an 11-digit number exceeds int's
        /// 2,147,483,647 limit, and any leading zero is dropped.
        /// </summary>
        public long? Cpf { get; set; }
        public long? Telefone { get; set; }
        public int? DddTelefone { get; set; }
        public long? Celular { get; set; }
        public int? DddCelular { get; set; }
        [MaxLength(15)]
        public string Identidade { get; set; }
        [MaxLength(14)]
        public string Cgc { get; set; }
        [MaxLength(20)]
        public string InscricaoEstadual { get; set; }
        [MaxLength(40)]
        public string Profissao { get; set; }
        [MaxLength(20)]
        public string Nacionalidade { get; set; }
        public int? EstadoCivil { get; set; }
        public DateTime? DtaNascimento { get; set; }
        [MaxLength(10)]
        public string OrgaoExpedidorId { get; set; }
        [MaxLength(150)]
        public string EmailCasa { get; set; }
        [MaxLength(20)]
        public string TempoResidencia { get; set; }
        /// <summary>
        /// TipoResidencia is a single nullable char, while EstadoCivil is a nullable int code.
        /// </summary>
        public char? TipoResidencia { get; set; }
        [MaxLength(50)]
        public string NomeMae { get; set; }
        [MaxLength(50)]
        public string NomePai { get; set; }
        [MaxLength(50)]
        public string EmpregoAtual { get; set; }
        [MaxLength(30)]
        public string Cargo { get; set; }
        public DateTime? DtaAdmissao { get; set; }
        [MaxLength(50)]
        public string LogradouroEmpregoAtual { get; set; }
        /// <summary>
        /// Both income amounts are nullable decimals, so an absent income is null rather than 0.
        /// </summary>
        public decimal? ValRendaMensal { get; set; }
        public decimal? ValRendaOutra { get; set; }

    }
}
