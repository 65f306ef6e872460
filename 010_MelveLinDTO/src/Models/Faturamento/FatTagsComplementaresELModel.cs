using System;

namespace MelveLin.DTO.Models.Faturamento
{
    /// <summary>
    /// Classe para o model das variáveis complementares do process seek do MD
    /// </summary>
    public class FatTagsComplementaresELModel
    {
        #region Dados Parametros

        /// <summary>
        /// Campo para passar o usuário
        /// </summary>
        public long Usuario { get; set; }

        /// <summary>
        /// Campo para passar o tipo de transação
        /// </summary>
        public string TipoTransacao { get; set; }

        /// <summary>
        /// Campo para passar a condição de pagamento 
        /// </summary>
        public int CondicaoPagamento { get; set; }

        /// <summary>
        /// Campo para passar o departamento
        /// </summary>
        public int? Departamento { get; set; }

        /// <summary>
        /// Campo para passar a origem de pagamento
        /// </summary>
        public int? OrigemPagamento { get; set; }

        /// <summary>
        /// Campo para passar a data e a hora da nota
        /// </summary>
        public DateTime? DataHoraNota { get; set; }

        /// <summary>
        /// Campo para passar o valor do custo médio
        /// </summary>
        public decimal? ValorCustoMedio { get; set; }

        /// <summary>
        /// Campo para passar o estoque atual
        /// </summary>
        public decimal? EstoqueAtual { get; set; }

        /// <summary>
        /// Campo para passar o custo do estoque atual
        /// </summary>
        public decimal? CustoEstoqueAtual { get; set; }

        /// <summary>
        /// Campo para passar dados referentes ao valor de inss base
        /// </summary>
        public decimal? InssBase { get; set; }

        /// <summary>
        /// Campo para passar dados referente a aliquota inss
        /// </summary>

        public decimal? InssAliq { get; set; }

        /// <summary>
        /// Campo para passar dados referente ao valor inss
        /// </summary>

        public decimal? InssValor { get; set; }

        /// <summary>
        /// Campo para passar dados referentes ao valor de rat base
        /// </summary>

        public decimal? RatBase { get; set; }

        /// <summary>
        /// Campo para passar dados referente a aliquota rat
        /// </summary>

        public decimal? RatAliq { get; set; }

        /// <summary>
        /// Campo para passar dados referente ao valor rat
        /// </summary>

        public decimal? RatValor { get; set; }

        /// <summary>
        /// Campo para passar dados referentes ao valor de senar base
        /// </summary>

        public decimal? SenarBase { get; set; }

        /// <summary>
        /// Campo para passar dados referente a aliquota senar
        /// </summary>
        public decimal? SenarAliq { get; set; }

        /// <summary>
        /// Campo para passar dados referente ao valor senar
        /// </summary>
        public decimal? SenarValor { get; set; }

        /// <summary>
        /// Campo para indicar a atualização da nota
        /// </summary>

        public string? AtualizarNota { get; set; }

        /// <summary>
        /// Campo para passar o código do banco
        /// </summary>
        public int? Banco { get; set; }

        /// <summary>
        /// Campo para passar o código da marca
        /// </summary>
        public string? Marca { get; set; }

        /// <summary>
        /// Campo para passar o código do grupo
        /// </summary>
        public int? Grupo { get; set; }

        /// <summary>
        /// Campo para passar o código do grupo desconto
        /// </summary>
        public string? GrupoDesconto { get; set; }

        /// <summary>
        /// Campo para passar o código da categoria
        /// </summary>
        public int? Categoria { get; set; }

        /// <summary>
        /// Campo para indicar se grava o log belrorix
        /// </summary>
        public string? GravarLogBelrorix { get; set; } = "N";

        #endregion Dados Parametros

    }
}
