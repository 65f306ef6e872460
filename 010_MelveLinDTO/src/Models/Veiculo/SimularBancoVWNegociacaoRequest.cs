using System;

namespace MelveLin.DTO.Models.Veiculo
{
    /// <summary>
    /// ModelParams_SimularBancoVWNegociacao
    /// </summary>
    public class SimularBancoVWNegociacaoRequest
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
        /// User who requests the bank simulation.
        /// </summary>
        public int Usuario { get; set; }

        /// <summary>
        /// Dataset: Negócios
        /// DataType: Integer 4 "32768"
        /// Allow nulls: (True)
        /// Property Name: CLIENTE
        /// Label: Cliente
        /// Description: Chave cliente
        /// </summary> 
        public int Cliente { get; set; }

        /// <summary>
        /// Dataset: Negócios
        /// DataType: String 1 "S"
        /// Allow nulls: (True)
        /// Property Name: NOVOUSADO
        /// Label: Novo ou Usado
        /// Description: N-Novo, U-Usado
        /// </summary> 
        public char NovoUsado { get; set; }
        
        /// <summary>
        /// Dataset: Negócios
        /// DataType: (12,2) float 8 "32768"
        /// Allow nulls: (True)
        /// Property Name: VALENTRADA
        /// Label: Valor de Entrada
        /// Description: Valor de entrada (parcela paga no ato da negociação)
        /// </summary> 
        public double ValorEntrada { get; set; }

        /// <summary>
        /// Dataset: Negócios
        /// DataType: (14,2) float 8 "Janeiro 01 12:00:00 AM 1899"
        /// Allow nulls: (True)
        /// Property Name: TOTAL
        /// Label: Total
        /// </summary> 
        public double Total { get; set; }

        /// <summary>
        /// Dataset: Negócios
        /// DataType: Integer 4 "32769"
        /// Allow nulls: (True)
        /// Property Name: SEQUENCIA
        /// Label: Sequencia
        /// Description: Sequencia em que foi alocada uma nova simulação
        /// </summary> 
        public int Sequencia { get; set; }

        /// <summary>
        /// Dataset: Negócios
        /// DataType: String 20 "32768"
        /// Allow nulls: (True)
        /// Property Name: MODELO
        /// Label: Modelo
        /// </summary> 
        public string? Modelo { get; set; }

        /// <summary>
        /// Dataset: Negócios
        /// DataType: Integer 4 "1973"
        /// Allow nulls: (True)
        /// Property Name: ANOMODELO
        /// Label: Ano Modelo
        /// </summary> 
        public int? AnoModelo { get; set; }

        /// <summary>
        /// Dataset: Negócios
        /// DataType: String 20 "32768"
        /// Allow nulls: (True)
        /// Property Name: VEICULO
        /// Label: Chassi do veículo
        /// </summary> 
        public string? Veiculo { get; set; }
    }
}
