/*
 * Describes a transfer of Valor from DadosOrigem to DadosDestino. Each side is a Dados that names
 * Revenda, Banco, Origem, Grupo and Transacao, with an optional Empresa.
 */
using System;

namespace MelveLin.DTO.Models.Financeiro
{
    public class FinTransferenciaModel
    {
        public int Usuario { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public Dados DadosOrigem { get; set; }
        public Dados DadosDestino { get; set; }
        public decimal Valor { get; set; }
        public int Departamento { get; set; }
        public DateTime DataEmissao { get; set; }
        /// <summary>
        /// Compensacao is nullable, unlike DataEmissao, so a transfer may leave it out.
        /// </summary>
        public DateTime? Compensacao { get; set; }
        public string Historico { get; set; }
    }
    public class Dados
    {
        public int Revenda { get; set; }
        public int? Empresa { get; set; }
        public int Origem { get; set; }
        public int Banco { get; set; }
        public int Grupo { get; set; }
        public int Transacao { get; set; }
    }
}
