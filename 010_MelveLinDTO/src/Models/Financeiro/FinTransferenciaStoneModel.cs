/*
 * Holds a transfer record identified by Id and AccountId, with two sides. Every Entrada field is
 * nullable, while every Saida field is a non-nullable int that reads 0 when not set. It also
 * carries dates, status, the compensation flag and an optional title reference running from
 * EmpresaTitulo to TipoTitulo.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Financeiro
{
    public class FinTransferenciaStoneModel
    {
        public string Id { get; set; }
        public string AccountId { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int? RevendaEntrada { get; set; }
        public int? BancoEntrada { get; set; }
        public int? OrigemEntrada { get; set; }
        public int? TransacaoEntrada { get; set; }
        public int? GrupoEntrada { get; set; }
        public int RevendaSaida { get; set; }
        public int BancoSaida { get; set; }
        public int OrigemSaida { get; set; }
        public int TransacaoSaida { get; set; }
        public int GrupoSaida { get; set; }
        public int Departamento { get; set; }
        public DateTime DataEmissao { get; set; }
        public DateTime? DataAgendamento { get; set; }
        public string Historico { get; set; }
        public decimal Valor { get; set; }
        /// <summary>
        /// RegularExpressionAttribute must match the whole string, so only "I" or "E" passes. "i"
        /// fails because the pattern is case-sensitive, and null or empty passes both attributes.
        /// </summary>
        [StringLength(1)]
        [RegularExpression("[IE]", ErrorMessage = "É permitida apenas as letras I = Transferência Interna ou E = Transferência Externa.")]
        public string Tipo { get; set; }
        public string Status { get; set; }
        /// <summary>
        /// Same rule as Tipo, but with "S" or "N".
        /// </summary>
        [StringLength(1)]
        [RegularExpression("[SN]", ErrorMessage = "É permitida apenas as letras S = Sim ou N = Não.")]
        public string Compensado { get; set; }
        public int Usuario { get; set; }
        public int? EmpresaTitulo { get; set; }
        public int? RevendaTitulo { get; set; }
        public long? Titulo { get; set; }
        public string Duplicata { get; set; }
        public int? Cliente { get; set; }
        public string TipoTitulo { get; set; }
        public DateTime? DataCriacao { get; set; }
    }
}
