using System;

namespace MelveLin.DTO.Models.Financeiro.Integracao.Deps
{
    /// <summary>
    /// Uma linha da consulta de títulos do cliente (GerIntegraDepsModulo.MontaSqlContasReceber):
    /// os dados do título, os totais por título e os totais da consulta inteira (período, quantidades).
    /// </summary>
    public class FinDepsContasReceberCompleto
    {
        public DateTime Inicio { get; set; }
        public DateTime Fim { get; set; }
        public string CodigoTitulo { get; set; }
        public int NumeroTitulo { get; set; }
        public DateTime DataEmissao { get; set; }
        public DateTime? DataVencimento { get; set; }
        public DateTime? DataPagamento { get; set; }
        public double Valor { get; set; }
        public double Saldo { get; set; }
        public double TotalPago { get; set; }
        public double TotalVencido { get; set; }
        public double TotalVencer { get; set; }
        public int DiasAtraso { get; set; }
        public int QtdPgVencidos { get; set; }
        public int QtdPgVencer { get; set; }
        public int CalcDias { get; set; }
    }
}
