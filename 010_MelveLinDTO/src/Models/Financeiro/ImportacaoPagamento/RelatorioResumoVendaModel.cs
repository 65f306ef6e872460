/*
 * Supports the sale summary report. ObterRelatorioRequest sends Empresa, Revenda and the grid,
 * RelatorioDadosBasicos holds header text, and RelatorioDados holds one report line.
 */
using System;

namespace MelveLin.DTO.Models.Financeiro.ImportacaoPagamento
{
    public class ObterRelatorioRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public ObterGridModel ObterGridModel { get; set; }
    }

    public class RelatorioDadosBasicos
    {
        public string RazaoSocial { get; set; }
        public string NomeFantasia { get; set; }
        public string Usuario { get; set; }
    }

    public class RelatorioDados
    {
        public string Documento { get; set; }
        public DateTime Data { get; set; }
        public decimal Valor { get; set; }
        public string Estab { get; set; }
        public long Titulo { get; set; }
        public string Dpl { get; set; }
        /// <summary>
        /// Cliente is text here, while CartoesCreditoModel.Cliente is an int.
        /// </summary>
        public string Cliente { get; set; }
        public decimal ValorTitulo { get; set; }
        public string Ocorrencia { get; set; }
    }

}
