/*
 * Maps a person record's employment, income, family and contact fields to database columns named
 * by Column attributes.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo
{
    public class FatPessoaUnificadaModel
    {
        [Column("CARGO")]
        public string Cargo { get; set; }

        [Column("VAL_RENDA_MENSAL")]
        public decimal? ValRendaMensal { get; set; }

        [Column("QTD_DEPENDENTES")]
        public int? QtdDependentes { get; set; }

        [Column("CLUBE")]
        public string Clube { get; set; }

        /// <summary>
        /// Tipo is a non-nullable char, so an unset value is the '\0' character, not null.
        /// </summary>
        [Column("TIPO")]
        public char Tipo { get; set; }

        /// <summary>
        /// The property name CpfCnpj differs from its column, CPF_CGC.
        /// </summary>
        [Column("CPF_CGC")]
        public string CpfCnpj { get; set; }

        [Column("SEXO")]
        public string Sexo { get; set; }

        /// <summary>
        /// Both dates here are non-nullable, so an unset one reads as DateTime.MinValue.
        /// </summary>
        [Column("DTA_NASCIMENTO")]
        public DateTime DtaNascimento { get; set; }

        [Column("ESTADO_CIVIL")]
        public int? EstadoCivil { get; set; }

        [Column("DDD_COMERCIAL")]
        public int? DddComercial { get; set; }

        [Column("TELEFONE_COMERCIAL")]
        public long? TelefoneComercial { get; set; }

        [Column("DTA_FUNDACAO")]
        public DateTime DtaFundacao { get; set; }

        [Column("INSCRICAO_MUNICIPAL")]
        public string InscricaoMunicipal { get; set; }
    }
}
