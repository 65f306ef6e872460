using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Atendimentos
{
    /// <summary>
    /// Credit tab of a customer. Cadastro, BloqueioCredito and Conceito are numeric codes stored as
    /// strings and matched by a single-character regex. An empty or null value is not checked by
    /// RegularExpression.
    /// </summary>
    public class AbaCreditoModel
    {
        /// <summary>
        /// INDICA A APROVACAO OU NÃO PARA COMPRAR A CRÉDITO.
        /// </summary>
        [RegularExpression("[01]", ErrorMessage = "0 -> Não Aprovado  1 -> Aprovado")]
        public string Cadastro { get; set; }

        /// <summary>
        /// INDICA O TIPOS DE BLOQUEIOS FINANCEIRO. 
        /// </summary>
        [RegularExpression("[012345]", ErrorMessage = "0 -> Sem bloqueio  1 -> Crédito normal  2 -> Antes consultar  3 -> Crédito suspenso  4 -> Advogado  5 -> Venda suspensa")]
        public string BloqueioCredito { get; set; }

        /// <summary>
        /// INDICA O CODIGO QUALIFICADOR DO CLIENTE, DEFINIDO PELO BANCO.
        /// </summary>
        [RegularExpression("[0123456]", ErrorMessage = "0 -> Sem Conceito  1 -> Ótimo  2 -> Bom  3 -> Regular  4 -> Ruim  5 -> Péssimo  6 -> Faturamento suspenso")]
        public string Conceito { get; set; }

        /// <summary>
        /// INDICA QUAL O LIMITE DE CREDITO PARA COMPRAR A CREDITO.
        /// </summary>
        public decimal? LimiteCredito { get; set; }

        /// <summary>
        /// INDICA O PERCENTUAL DE DESCONTO. EM PORCENTAGEM, CONFORME BANCO DE DADOS
        /// </summary>
        public decimal? PercentualDeDesconto { get; set; }

        /// <summary>
        /// INDICA O NOME DO AVALISTA DO CLIENTE
        /// </summary>
        [MaxLength(40)]
        public string Avalista { get; set; }

        /// <summary>
        /// INDICA SE COBRA TAXA ADMINISTRATIVA EM VENDAS ROTATIVAS.
        /// </summary>
        [RegularExpression("[SN]", ErrorMessage = "N = Não e S = Sim")]
        public char CobraTaxa { get; set; }

        /// <summary>
        /// INDICA A DATA LIMITE DO CRÉDITO, SE O CRÉDITO ESTÁ LIBERADO (SEM BLOQUEIO DE CLIENTE), ENTÃO SE ESTA DATA ESTIVER PREENCHIDA COM DATA MENOR QUE A DATA ATUAL, O CLIENTE SERÁ BLOQUEADO.
        /// </summary>
        public DateTime? DataLimiteCredito { get; set; }

        /// <summary>
        /// INDICA O LIMITE DO CREDITO PARA O CODIGO DO GRUPO
        /// </summary>
        public decimal? LimiteGrupo { get; set; }

        /// <summary>
        /// INDICA A DATA LIMITE DE CRÉDITO DO GRUPO
        /// </summary>
        public DateTime? DataLimiteCreditoGrupo { get; set; }

        /// <summary>
        /// True only when a group credit limit date exists.
        /// </summary>
        public bool MostrarDataCreditoGrupo => DataLimiteCreditoGrupo.HasValue;

        public decimal? TotalCompras { get; set; }
        public decimal? Saldo { get; set; }

        /// <summary>
        /// Convert.ToInt32 returns 0 for a null string, so a null Cadastro shows as "Não Aprovado".
        /// Non-numeric text throws FormatException, and codes outside 0..1 give an empty string.
        /// </summary>
        public string DescricaoCadastro
        {
            get
            {
                switch (Convert.ToInt32(Cadastro))
                {
                    case (0): return "Não Aprovado";
                    case (1): return "Aprovado";
                    default: return "";
                }
            }
        }


        /// <summary>
        /// Null maps to 0, "Sem bloqueio". Non-numeric text throws, and any code outside 0..5
        /// yields an empty string.
        /// </summary>
        public string DescricaoBloqueioCredito
        {
            get
            {
                switch (Convert.ToInt32(BloqueioCredito))
                {
                    case (0): return "Sem bloqueio";
                    case (1): return "Crédito normal";
                    case (2): return "Antes consultar";
                    case (3): return "Crédito suspenso";
                    case (4): return "Advogado";
                    case (5): return "Venda suspensa";
                    default: return "";
                }
            }
        }

        /// <summary>
        /// Null maps to 0, "Sem Conceito". Non-numeric text throws, and any code outside 0..6
        /// yields an empty string.
        /// </summary>
        public string DescricaoConceito
        {
            get
            {
                switch (Convert.ToInt32(Conceito))
                {
                    case (0): return "Sem Conceito";
                    case (1): return "Ótimo";
                    case (2): return "Bom";
                    case (3): return "Regular";
                    case (4): return "Ruim";
                    case (5): return "Péssimo";
                    case (6): return "Faturamento suspenso";
                    default: return "";
                }
            }
        }

    }
}
