using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas
{
    /// <summary>
    /// Line item of a parts movement note with its PIS/COFINS values and bases. Only Empresa,
    /// Revenda, TipoTransacao, NumeroNotaFiscal, SerieNotaFiscal and Contador carry validation
    /// attributes. Every tax value is a nullable decimal, so null means "not informed" and must
    /// stay distinct from zero. Range on an int or long never fails for negative input outside
    /// 0..max; for example, Revenda = 100 fails the two-digit limit and Revenda = -1 fails as well.
    /// </summary>
    public class NotaMovimentoItemModel
    {
        /// <summary>
        /// VALOR CUSTO MEDIO DA PEÇA
        /// </summary>
        public decimal? ValCustoMedio { get; set; }

        /// <summary>
        /// VALOR PIS
        /// </summary>
        public decimal? ValPis { get; set; }

        /// <summary>
        /// VALOR COFINS
        /// </summary>
        public decimal? ValCofins { get; set; }

        /// <summary>
        /// VALOR DA BASE PIS
        /// </summary>
        public decimal? BasePis { get; set; }

        /// <summary>
        /// VALOR DA BASE COFINS
        /// </summary>
        public decimal? BaseCofins { get; set; }

        /// <summary>
        /// VALOR PIS OUTROS
        /// </summary>
        public decimal? ValPisOutros { get; set; }

        /// <summary>
        /// VALOR COFINS OUTROS
        /// </summary>
        public decimal? ValCofinsOutros { get; set; }

        /// <summary>
        /// VALOR BASE PIS OUTROS
        /// </summary>
        public decimal? BasePisOutros { get; set; }

        /// <summary>
        /// VALOR BASE COFINS OUTROS
        /// </summary>
        public decimal? BaseCofinsOutros { get; set; }

        /// <summary>
        /// VALOR DA BASE PIS
        /// </summary>
        public decimal? ValBasePis { get; set; }

        /// <summary>
        /// IDENTIFICAÇÃO DA EMPRESA (GERADA NO CADASTRO DE EMPRESAS, MÓDULO INICIAL DO SISTEMA)
        /// </summary>
        [Required, Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }

        /// <summary>
        /// IDENTIFICAÇÃO DA REVENDA (GERADO NO CADASTRO DE REVENDA, MÓDULO INICIAL DO SISTEMA)
        /// </summary>
        [Required, Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }

        /// <summary>
        /// IDENTIFICAÇÃO DO TIPO DA TRANSAÇÃO (GERADO NO CADASTRO DE TIPOS DE TRANSAÇÕES, MÓDULO INICIAL DO SISTEMA) E SERÁ USADO TAMBÉM, NO MÓDULO ESTOQUE, NA CONSULTA/DIGITAÇÃO DE MOVIMENTAÇÕES DE PEÇAS (NOTAS, REMESSAS NEMEMORIAS, REGULARIZAÇÕES,...) DE FORMA QUE A VALORIZAÇÃO INICIAL DA COLUNA PREÇO DA PEÇA NA TELA SERÁ A INDICAÇÃO EXISTENTE NO CMAPO IDENTIFICADO COMO \&quot;VALORIZAÇÃO\&quot;
        /// </summary>
        [Required, MaxLength(3)]
        public string TipoTransacao { get; set; }

        /// <summary>
        /// IDENTIFICAÇÃO DO NÚMERO DA NOTA FISCAL, DUPLICATAS, DEVOLUÇÕES, REMESSAS OU ENTRADAS DIVERSAS NEMEMORIAS
        /// </summary>
        [Required, Range(0, 999999999999, ErrorMessage = "Campo pode ter no máximo de 12 digitos")]
        public long NumeroNotaFiscal { get; set; }

        /// <summary>
        /// NÚMERO DA SÉRIE DA NOTA FISCAL
        /// </summary>
        [Required, MaxLength(5)]
        public string SerieNotaFiscal { get; set; }

        /// <summary>
        /// CÓDIGO SEQÜENCIA PARA A TRANSAÇÃO.NÃO ESPECIFICAR PARA ENTRADAS E DEVOLUÇÕES ATIVAR PARA NF DE SAÍDA, DUP, REMSESAS E EDNEMEMORIAS.
        /// </summary>
        [Required, Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int Contador { get; set; }
    }
}
