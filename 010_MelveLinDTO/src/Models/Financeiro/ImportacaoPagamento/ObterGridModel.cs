/*
 * Shapes the import grid. ObterGridModel holds the CartoesCreditoModel rows, a ResumoModel with
 * overall totals and its LstResumoModel lines, and top-level gross, net, credited and difference
 * amounts. ProcessarRequest, RecalculaRequest and ObterRelatorioRequest each carry an
 * ObterGridModel, so the same structure passes between processing, recalculation and the report.
 */
using MelveLin.Utils.Model;
using System;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Financeiro.ImportacaoPagamento
{
    public class ObterGridModel
    {
        /// <summary>
        /// Neither list property has an initializer, so both start as null rather than empty.
        /// </summary>
        public List<CartoesCreditoModel> CartoesCreditoModel { get; set; }
        public ResumoModel ResumoModel { get; set; }
        public decimal Diferenca { get; set; }
        public decimal ValorBruto { get; set; }
        public decimal ValorLiquido { get; set; }
        public decimal ValorTotalCreditado { get; set; }
        public decimal ValorCredito { get; set; }
    }

    /// <summary>
    /// One grid row, combining card-sale values (document, NSU, authorization, parcela and amounts)
    /// with the matched title's fields and string markers such as Importa, Deleta, Busca and
    /// Resultado.
    /// </summary>
    public class CartoesCreditoModel
    {
        public int Sequencia { get; set; }
        public string Documento { get; set; }
        public string NsuRede { get; set; }
        public string NumeroAutorizacaoCartao { get; set; }
        public string Parcela { get; set; }
        public DateTime Data { get; set; }
        public decimal ValCredito { get; set; }
        public decimal ValOperacao { get; set; }
        public decimal ValDesconto { get; set; }
        public decimal ValDescAnt { get; set; }
        public decimal ValDeducao { get; set; }
        public decimal ValAcrescimo { get; set; }
        /// <summary>
        /// ValLiquido is stored as given; nothing in this type derives it from the other amounts.
        /// </summary>
        public decimal ValLiquido { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Titulo { get; set; }
        public string Duplicata { get; set; }
        public int Cliente { get; set; }
        public string Nome { get; set; }
        public decimal ValTitulo { get; set; }
        public int Origem { get; set; }
        public int Departamento { get; set; }
        public string Importa { get; set; }
        public string Deleta { get; set; }
        public string Busca { get; set; }
        public string Resultado { get; set; }
        public string Estabelecimento { get; set; }
        public DateTime DtaVenda { get; set; }
        public int Operacao { get; set; }
        /// <summary>
        /// Banco is a string here, whereas the ObterTitulos shapes and ObterTituloModel hold it as
        /// an int.
        /// </summary>
        public string Banco { get; set; }
        public string NomeBanco { get; set; }
        public string ResumoVenda { get; set; }
        public decimal ValDescontoImportacao { get; set; }
        public decimal ValAcrescimoImportacao { get; set; }

        public string Pix {get;set;}
        public string PaymentId {get;set;}
        public string TransctionId {get;set;}
        public string Status {get;set;}
    }

    public class ResumoModel
    {
        /// <summary>
        /// These totals are plain properties and are not computed from ResumoModels.
        /// </summary>
        public decimal ValorCreditoTotal { get; set; }
        public decimal ValorTituloTotal { get; set; }
        public decimal ValorAcrescimoTotal { get; set; }
        public decimal ValorDescontoTotal { get; set; }
        public decimal ValorLiquidoTotal { get; set; }
        public List<LstResumoModel> ResumoModels { get; set; }
    }

    public class LstResumoModel
    {
        public int Sequencia { get; set; }
        public int Revenda { get; set; }
        public string ResumoVenda { get; set; }
        public string Estabelecimento { get; set; }
        public long Titulo { get; set; }
        public string Parcela { get; set; }
        public decimal ValorCredito { get; set; }
        public decimal ValorTitulo { get; set; }
        public decimal ValorAcrescimo { get; set; }
        public decimal ValorDesconto { get; set; }
        public decimal ValorLiquido { get; set; }
        public string Banco { get; set; }
        public string NomeBanco { get; set; }
    }
}
