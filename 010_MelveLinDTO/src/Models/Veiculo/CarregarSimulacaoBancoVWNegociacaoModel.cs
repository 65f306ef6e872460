using System;

namespace MelveLin.DTO.Models.Veiculo
{
    /// <summary>
    /// ModelParams_CarregarSimulacaoBancoVWNegociacao
    /// </summary>
    public class CarregarSimulacaoBancoVWNegociacaoRequest
    {
        /// <summary>
        /// Dataset: User
        /// DataType: Small Integer 4 "32768"
        /// Allow nulls: (True)
        /// Property Name: EMPRESA
        /// Label: Empresa
        /// Description: Codigo da empresa
        /// </summary>        
        public int Empresa { get; set; }

        /// <summary>
        /// Dataset: User
        /// DataType: Small Integer 4 "32768"
        /// Allow nulls: (True)
        /// Property Name: REVENDA
        /// Label: Revenda
        /// Description: Codigo da Revenda 
        /// </summary>
        public int Revenda { get; set; }

        /// <summary>
        /// Dataset: Negócios
        /// DataType: Integer 4 "32768"
        /// Allow nulls: (True)
        /// Property Name: Sequencia
        /// Label: Sequencia
        /// Description: Sequencia em que foi alocada uma nova simulação
        /// </summary> 
        public int Sequencia { get; set; }

    }

    /// <summary>
    /// ModelResultSet_CarregarSimulacaoBancoVWNegociacao
    /// </summary>
    public class CarregarSimulacaoBancoVWNegociacaoResponse
    {
        /// <summary>
        /// Dataset: Negócios
        /// DataType: Integer 4 "32768"
        /// Allow nulls: (True)
        /// Property Name: PRAZO
        /// Label: Prazo
        /// Description: Prazo em meses para quitação do financiamento
        /// </summary> 
        public int Prazo { get; set; }

        /// <summary>
        /// Dataset: Negócios
        /// DataType: float 8 "32768"
        /// Allow nulls: (True)
        /// Property Name: VALORPARCELA
        /// Label: Valor Parcela
        /// Description: Valor das prestações mensais do fechamento
        /// </summary> 
        public double ValorParcela { get; set; }

        /// <summary>
        /// Dataset: Negócios
        /// DataType: Integer 4 "32768"
        /// Allow nulls: (True)
        /// Property Name: ANOMODELO
        /// Label: Ano Modelo
        /// Description: Ano do modelo
        /// </summary> 
        public int AnoModelo { get; set; }

        /// <summary>
        /// Dataset: Negócios
        /// DataType: String 80 "3"
        /// Allow nulls: (True)
        /// Property Name: DESFINANCEIRA
        /// Label: Financeira
        /// Description: Descrição da financeira
        /// </summary> 
        public string DesFinanceira { get; set; }

        /// <summary>
        /// Dataset: Negócios
        /// DataType: Float 8 "32768"
        /// Allow nulls: (True)
        /// Property Name: FATOR
        /// Label: Fator
        /// Description: Fator de multiplicação aplicado sobre o saldo financiado.
        /// </summary> 
        public double Fator { get; set; }
    }
}
