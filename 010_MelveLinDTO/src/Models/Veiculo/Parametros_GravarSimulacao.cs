using MelveLin.ExceptionManager;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo
{
    /// <summary>
    /// Constructors: Négocios
    /// </summary>
    public class ParametrosGravarSimulacao
    {
        /// <summary>
        /// Dataset: Negócios
        /// DataType: (14,2) float 8 "Janeiro 01 12:00:00 AM 1899"
        /// Allow nulls: (True)
        /// Property Name: TOTALENTRADA
        /// Label: Total Entrada
        /// </summary> 
        [Range(0, 999999999999999.99, ErrorMessage = "O campo aceita apenas valores entre 0 e 999999999999999.99.")]
        public decimal? TotalEntrada;

        /// <summary>
        /// Dataset: Negócios
        /// DataType: (14,2) float 8 "Janeiro 01 12:00:00 AM 1899"
        /// Allow nulls: (True)
        /// Property Name: VALENTRADA
        /// Label: Val. Entrada
        /// </summary> 
        [Range(0, 999999999999999.99, ErrorMessage = "O campo aceita apenas valores entre 0 e 999999999999999.99.")]
        public decimal? ValEntrada;

        /// <summary>
        /// Dataset: Negócios
        /// DataType: Auto-increment 4 "32875"
        /// Property Name: CLIENTE
        /// Label: 
        /// </summary> 
        [Range(0, 99999999, ErrorMessage = "O campo aceita apenas valores entre 0 e 99999999.")]
        public int Cliente;

        /// <summary>
        /// Dataset: Negócios
        /// DataType: String 80 "3"
        /// Property Name: NOMECLIENTE
        /// Label: Cliente
        /// Description: Nome do cliente
        /// </summary> 
        [MaxLength(40, ErrorMessage = "O campo aceita no máximo 40 caracteres.")]
        public string NomeCliente;

        /// <summary>
        /// Dataset: Negócios
        /// DataType: String 80 "Minhas Filialss ****"
        /// Property Name: NOMEFINANCEIRA
        /// Label: Natureza
        /// Description: Nome da natureza
        /// </summary> 
        [MaxLength(40, ErrorMessage = "O campo aceita no máximo 40 caracteres.")]
        public string NomeFinanceira;

        /// <summary>
        /// Dataset: Negócios
        /// DataType: String 20 "32768"
        /// Allow nulls: (True)
        /// Property Name: VEICULO
        /// Label: Chassi do veículo
        /// </summary> 
        [MaxLength(20, ErrorMessage = "O campo aceita no máximo 20 caracteres.")]
        public string Veiculo;

        /// <summary>
        /// Dataset: Negócios
        /// DataType: String 20 "32768"
        /// Allow nulls: (True)
        /// Property Name: MODELO
        /// Label: Modelo
        /// </summary> 
        [MaxLength(20, ErrorMessage = "O campo aceita no máximo 20 caracteres.")]
        public string Modelo;

        /// <summary>
        /// Free-text model description, up to 100 characters. It sits beside the 20-character
        /// Modelo code.
        /// </summary>
        [MaxLength(100, ErrorMessage = "O campo aceita no máximo 100 caracteres.")]
        public string DesModelo;

        /// <summary>
        /// Edition and model year bundled as a CRM value. Edicao and AnoModelo hold the same
        /// information as separate fields.
        /// </summary>
        public CRM.Value EdicaoAnoModelo;
        
        /// <summary>
        /// Dataset: Negócios
        /// DataType: String 2 " "
        /// Allow nulls: (True)
        /// Property Name: EDICAO
        /// Label: Edição
        /// </summary>         
        public char? Edicao;

        /// <summary>
        /// Dataset: Negócios
        /// DataType: String 20 "32768"
        /// Allow nulls: (True)
        /// Property Name: PACOTE
        /// Label: Pacote
        /// </summary> 
        [MaxLength(10, ErrorMessage = "O campo aceita no máximo 10 caracteres.")]
        public string Pacote;

        /// <summary>
        /// Description of the package whose code is Pacote.
        /// </summary>
        [MaxLength(40, ErrorMessage = "O campo aceita no máximo 40 caracteres.")]
        public string DesPacote;

        /// <summary>
        /// Dataset: Negócios
        /// DataType: (14,2) float 8 "Dezembro 30 12:00:00 AM 1899"
        /// Allow nulls: (True)
        /// Property Name: VALORMODELO
        /// Label: Valor Modelo
        /// </summary> 
        [Range(0, 999999999999999.99, ErrorMessage = "O campo aceita apenas valores entre 0 e 999999999999999.99.")]
        public decimal? ValModelo;

        /// <summary>
        /// Dataset: Negócios
        /// DataType: (14,2) float 8 "Janeiro 01 12:00:00 AM 1899"
        /// Allow nulls: (True)
        /// Property Name: VALORPACOTE
        /// Label: Valor Acessório
        /// </summary> 
        [Range(0, 999999999999999.99, ErrorMessage = "O campo aceita apenas valores entre 0 e 999999999999999.99.")]
        public decimal? ValPacote;

        /// <summary>
        /// Dataset: Negócios
        /// DataType: float 8 "Janeiro 01 12:00:00 AM 1899"
        /// Property Name: VALORBASE
        /// Label: Valor da Base
        /// </summary> 
        [Range(0, 999999999999999.99, ErrorMessage = "O campo aceita apenas valores entre 0 e 999999999999999.99.")]
        public decimal? ValBase;

        /// <summary>
        /// Dataset: Negócios
        /// DataType: (7,4) float 8 "Janeiro 01 12:00:00 AM 1899"
        /// Allow nulls: (True)
        /// Property Name: PERDESCONTO
        /// Label: %Desconto
        /// </summary> 
        [Range(0, 999.9999, ErrorMessage = "O campo aceita apenas valores entre 0 e 999.9999.")]
        public double? PerDesconto;

        /// <summary>
        /// Dataset: Negócios
        /// DataType: (14,2) float 8 "30-DEC-1899"
        /// Allow nulls: (True)
        /// Property Name: VALDESCONTO
        /// Label: Val. Desconto
        /// </summary> 
        [Range(0, 999999999999999.99, ErrorMessage = "O campo aceita apenas valores entre 0 e 999999999999999.99.")]
        public decimal? ValDesconto;

        /// <summary>
        /// Dataset: Negócios
        /// DataType: (14,2) float 8 "Janeiro 01 12:00:00 AM 1899"
        /// Allow nulls: (True)
        /// Property Name: VALFRETE
        /// Label: Valor do Frete
        /// </summary> 
        [Range(0, 999999999999999.99, ErrorMessage = "O campo aceita apenas valores entre 0 e 999999999999999.99.")]
        public decimal? ValFrete;

        /// <summary>
        /// Dataset: Negócios
        /// DataType: (14,2) float 8 "Janeiro 01 12:00:00 AM 1899"
        /// Allow nulls: (True)
        /// Property Name: VALBONUS
        /// Label: Bônus
        /// Description: Valor da bonificação decorrente do desconto sobre o TAC
        /// </summary> 
        [Range(0, 999999999999999.99, ErrorMessage = "O campo aceita apenas valores entre 0 e 999999999999999.99.")]
        public decimal? ValBonus;

        /// <summary>
        /// Dataset: Negócios
        /// DataType: (14,2) float 8 "Janeiro 01 12:00:00 AM 1899"
        /// Allow nulls: (True)
        /// Property Name: VALSEGURO
        /// Label: Seguro
        /// </summary> 
        [Range(0, 999999999999999.99, ErrorMessage = "O campo aceita apenas valores entre 0 e 999999999999999.99.")]
        public decimal? ValSeguro;

        /// <summary>
        /// Dataset: Negócios
        /// DataType: float 8 "Janeiro 01 12:00:00 AM 1899"
        /// Allow nulls: (True)
        /// Property Name: PERENTRADA
        /// Label: %Entrada
        /// </summary> 
        [Range(0, 999, ErrorMessage = "O campo aceita apenas valores entre 0 e 999.")]
        public int? PerEntrada;

        /// <summary>
        /// Dataset: Negócios
        /// DataType: (14,2) float 8 "Janeiro 01 12:00:00 AM 1899"
        /// Allow nulls: (True)
        /// Property Name: SALDOFINANCIAR
        /// Label: Saldo a Financiar
        /// </summary> 
        [Range(0, 999999999999999.99, ErrorMessage = "O campo aceita apenas valores entre 0 e 999999999999999.99.")]
        public decimal? SaldoFinanciar;

        /// <summary>
        /// Dataset: Negócios
        /// DataType: Integer 4 "1973"
        /// Allow nulls: (True)
        /// Property Name: ANOMODELO
        /// Label: Ano Modelo
        /// </summary> 
        [Range(0, 9999, ErrorMessage = "O campo aceita apenas valores entre 0 e 9999.")]
        public int? AnoModelo;

        /// <summary>
        /// Dataset: Negócios
        /// DataType: Small Integer 2 "32768"
        /// Property Name: NOVOUSADO
        /// Label: Novo / Usado
        /// Description: Novo ou usado
        /// </summary> 
        [Range(0, 1, ErrorMessage = "O campo aceita apenas os valores 0 e 1.")]
        public int NovoUsado;

        /// <summary>
        /// Dataset: Negócios
        /// DataType: Long String 2147483647 "*** "
        /// Allow nulls: (True)
        /// Property Name: TIPO
        /// Label: Leasing?
        /// Description: Financiamento comum ou Financiamento Leasing
        /// </summary> 
        public char? Tipo;

        /// <summary>
        /// Financing payment condition code, 0 to 999. Its text is DesCondPagFinanciamento.
        /// </summary>
        [Range(0, 999, ErrorMessage = "O campo aceita apenas valores entre 0 e 999.")]
        public int? CondPagFinanciamento;

        /// <summary>
        /// Dataset: Negócios
        /// DataType: String 30 "240 - Fin Sem Serv. e sem trac. Fincred                             "
        /// Allow nulls: (True)
        /// Property Name: DESCONDPAGFINANCIAMENTO
        /// Label: Condição de Pag.
        /// </summary> 
        [MaxLength(30, ErrorMessage = "O campo aceita no máximo 30 caracteres.")]
        public string DesCondPagFinanciamento;

        /// <summary>
        /// Dataset: Negócios
        /// DataType: Integer 4 "32767"
        /// Allow nulls: (True)
        /// Property Name: FINANCEIRA
        /// Label: Instituição
        /// Description: Codigo da instituição financeira responsável pelo plano de financiamento
        /// </summary> 
        [Range(0, 99999999, ErrorMessage = "O campo aceita apenas valores entre 0 e 99999999.")]
        public int? Financeira;

        /// <summary>
        /// Dataset: Negócios
        /// DataType: Long String 2147483647 "2147483647"
        /// Allow nulls: (True)
        /// Property Name: OBSERVACOES
        /// Label: Observações
        /// Description: Observações
        /// </summary> 
        [Column(TypeName = "varchar(MAX)")]
        public string Observacoes;

        /// <summary>
        /// Dataset: Negócios
        /// DataType: String 3000 "7"
        /// Allow nulls: (True)
        /// Property Name: OBSERVACAOINTERNA
        /// </summary>         
        [MaxLength(3000, ErrorMessage = "O campo aceita no máximo 3000 caracteres.")]
        public string ObservacaoInterna;

        /// <summary>
        /// Dataset: Negócios
        /// DataType: Small Integer 2 "1"
        /// Property Name: PROPOSTASEMVEICULO
        /// Description: S - Proposta sem veiculo, N - Proposta com veiculo
        /// </summary> 
        public bool PropostaSemVeiculo;

        /// <summary>
        /// Dataset: Negócios
        /// DataType: (12,2) float 8 "32768"
        /// Allow nulls: (True)
        /// Property Name: TOTAL
        /// Label: Total
        /// </summary> 
        [Range(0, 999999999999999.99, ErrorMessage = "O campo aceita apenas valores entre 0 e 999999999999999.99.")]
        public decimal? ValTotal;

        /// <summary>
        /// Dataset: Negócios
        /// DataType: Integer 4 "32767"
        /// Allow nulls: (True)
        /// Property Name: PRAZO
        /// Label: Prazo
        /// Description: Prazo em meses para quitação do financiamento
        /// </summary> 
        [Range(0, 999, ErrorMessage = "O campo aceita apenas valores entre 0 e 999.")]
        public int? Prazo;

        /// <summary>
        /// Dataset: Negócios
        /// DataType: (14,2) float 8 "Janeiro 01 12:00:00 AM 1899"
        /// Allow nulls: (True)
        /// Property Name: FATOR
        /// Label: Fator
        /// Description: Fator de multiplicação aplicado sobre o saldo financiado.
        /// </summary> 
        [Range(0, 99.9999999, ErrorMessage = "O campo aceita apenas valores entre 0 e 99.9999999.")]
        public decimal? Fator;

        /// <summary>
        /// Dataset: Negócios
        /// DataType: (14,2) float 8 "Janeiro 01 12:00:00 AM 1899"
        /// Allow nulls: (True)
        /// Property Name: VALPARCELAS
        /// Label: Parcelas
        /// Description: Valor das prestações mensais do fechamento
        /// </summary> 
        [Range(0, 999999999999999.99, ErrorMessage = "O campo aceita apenas valores entre 0 e 999999999999999.99.")]
        public decimal? ValParcelas;

        /// <summary>
        /// Dataset: Negócios
        /// DataType: (14,2) float 8 "Janeiro 01 12:00:00 AM 1899"
        /// Allow nulls: (True)
        /// Property Name: VALRETORNO
        /// Label: Retorno Sobre Entrada
        /// </summary> 
        [Range(0, 999999999999999.99, ErrorMessage = "O campo aceita apenas valores entre 0 e 999999999999999.99.")]
        public decimal? ValRetorno;

        /// <summary>
        /// Dataset: Negócios
        /// DataType: (12,2) float 8 "Janeiro 01 12:00:00 AM 1899"
        /// Allow nulls: (True)
        /// Property Name: SUBTOTAL
        /// Label: Sub-Total
        /// </summary> 
        [Range(0, 999999999999999.99, ErrorMessage = "O campo aceita apenas valores entre 0 e 999999999999999.99.")]
        public decimal? SubTotal;

        /// <summary>
        /// Dataset: Negócios
        /// DataType: (12,2) float 8 "Janeiro 01 12:00:00 AM 1899"
        /// Allow nulls: (True)
        /// Property Name: TOTALIZANDO
        /// Label: Totalizador
        /// </summary> 
        [Range(0, 999999999999999.99, ErrorMessage = "O campo aceita apenas valores entre 0 e 999999999999999.99.")]
        public decimal? Totalizando;

        /// <summary>
        /// Dataset: Negócios
        /// DataType: (12,2) float 8 "Janeiro 01 12:00:00 AM 1899"
        /// Allow nulls: (True)
        /// Property Name: TOTALGERAL
        /// Label: Total Geral
        /// Description: Total geral da negociação
        /// </summary> 
        [Range(0, 999999999999999.99, ErrorMessage = "O campo aceita apenas valores entre 0 e 999999999999999.99.")]
        public decimal? TotalGeral;

        /// <summary>
        /// Consortium group, cota and administrator. Here these are six- and eight-digit codes,
        /// as in ParametrosCondicaoPagamentoModel.
        /// </summary>
        [Range(0, 999999, ErrorMessage = "O campo aceita apenas valores entre 0 e 999999.")]
        public int? Grupo { get; set; }

        [Range(0, 999999, ErrorMessage = "O campo aceita apenas valores entre 0 e 999999.")]
        public int? Cota { get; set; }

        [Range(0, 99999999, ErrorMessage = "O campo aceita apenas valores entre 0 e 99999999.")]
        public int? Administradora { get; set; }

        /// <summary>
        /// Dataset: Negócios
        /// DataType: Integer 4 "32769"
        /// Property Name: SEQUENCIA
        /// Label: Sequencia
        /// Description: Sequencia em que foi alocada uma nova simulação
        /// </summary> 
        public int Sequencia { get; set; }

        /// <summary>
        /// Representa os campos da tabela NEG_NEGOCIACAO_ACESSORIOS
        /// </summary>        
        public List<ParametrosAcessorioModel> Acessorios;

        /// <summary>
        /// Payment conditions that make up the deal. Each one can point to an evaluation used as
        /// the down payment.
        /// </summary>
        public List<ParametrosCondicaoPagamentoModel> CondicoesPagamentos;

    }

    /// <summary>
    /// NEG_NEGOCIACAO_ACESSORIOS
    /// Phantom: NEG_NEGOCIACAO_ACESSORIOS [table is "NEG_NEGOCIACACAO_ACESSORIOS" that represents "Produtos"]
    /// Constructors: 
    /// </summary>
    public class ParametrosAcessorioModel
    {                                     
        /// <summary>
        /// Dataset: Negócios
        /// DataType: Small Integer 4 "32767"
        /// Allow nulls: (True)
        /// Property Name: EMPRESA (Empresa)
        /// Department: Codigo da Empresa
        /// </summary> 
        [Required]
        [Range(1, 999999, ErrorMessage = "O campo aceita apenas valores entre 1 e 999999.")]
        public int Empresa { get; set; }

        /// <summary>
        /// Dataset: Negócios
        /// DataType: String 22 "1323        "
        /// Allow nulls: (True)
        /// Property Name: ACESSORIO 
        /// Label: Produto 
        /// Description: Codigo do acessorio
        /// </summary> 
        [Required]
        [MaxLength(22, ErrorMessage = "O campo aceita no máximo 22 caracteres.")]
        public string Acessorio { get; set; }

        
        /// <summary>
        /// Dataset: Negócios
        /// DataType: (12,5) float 8 "32768"
        /// Allow nulls: (True)
        /// Property Name: VALOR 
        /// Label: R$ Valor        
        /// </summary> 
        [Range(0, 999999999999999.99, ErrorMessage = "O campo aceita apenas valores entre 0 e 999999999999999.99.")]
        public decimal Valor { get; set; }

        /// <summary>
        /// Dataset: Negócios
        /// DataType: String 2 "32768"
        /// Allow nulls: (True)
        /// Property Name: SOMAR 
        /// Label: Soma?        
        /// </summary> 
        [Required]
        [RegularExpression("[SN]", ErrorMessage = "O campo aceita apenas os valores 'S' ou 'N'.")]
        public char Somar { get; set; }

        /// <summary>
        /// Display text for the Somar flag. It is required even though it only mirrors Somar.
        /// </summary>
        [Required]
        public string SomarDesc { get; set; }

        /// <summary>
        /// Dataset: Negócios
        /// DataType: String 40 "Goodyear 195/65 R15 91H Lise L700 (T)"
        /// Allow nulls: (True)
        /// Property Name: DESCRICAO 
        /// Label: Descrição        
        /// </summary> 
        [Required]
        [MaxLength(40, ErrorMessage = "O campo aceita no máximo 40 caracteres")]
        public string DesAcessorio { get; set; }

        /// <summary>
        /// Dataset: Negócios
        /// ModelMap: CodigoDepto = ACESSORIO
        /// DataType: (12,2) float 8 "32768"
        /// Allow nulls: (True)
        /// Property Name: VALORMINIMO
        /// Label: Valor Minimo
        /// </summary> 
        [Range(0, 999999999999999.99, ErrorMessage = "O campo aceita apenas valores entre 0 e 999999999999999.99.")]
        public decimal? ValMinimo { get; set; }

        /// <summary>
        /// Dataset: Negócios
        /// ModelMap: CodigoDepto = ACESSORIO
        /// DataType: Float 8 "32768"
        /// Allow nulls: (True)
        /// Property Name: PERDESCONTO
        /// Label: Valor do desconto TAC
        /// </summary> 
        [Range(0, 999999999999999.99, ErrorMessage = "O campo aceita apenas valores entre 0 e 999999999999999.99.")]
        public decimal? PerDesconto { get; set; }

    }
        
    /// <summary>
    /// NEG_CONDPAGFINANCEIRA
    /// Phantom: NEG_CONDPAGFINANCEIRA [table is "NEG_CONDPAGFINANCEIRA" that represents "Conselhos"]
    /// Constructors:        
    /// </summary>
    public class ParametrosCondicaoPagamentoModel
    {
        /// <summary>
        /// Dataset: Negócios
        /// DataType: Small Integer 4 "32768"
        /// Allow nulls: (True)
        /// Property Name: CD_EMPRESA 
        /// Label: Loja
        /// Description: Empresa
        /// </summary> 
        [Range(1, 999999, ErrorMessage = "O campo aceita apenas valores entre 1 e 999999.")]
        public int Empresa;

        /// <summary>
        /// Dataset: Negócios
        /// DataType: Integer 4 "32768"
        /// Allow nulls: (True)
        /// Property Name: Condicao
        /// Label: Codigo
        /// Description: Codigo da Condição de Pagamento
        /// </summary> 
        [Required]
        [Range(1, 999, ErrorMessage = "O campo aceita apenas valores entre 1 e 999.")]
        public int Condicao;

        /// <summary>
        /// Payment code within the condition, required and 1 to 999. Zero is rejected, unlike most
        /// codes in these models.
        /// </summary>
        [Required]
        [Range(1, 999, ErrorMessage = "O campo aceita apenas valores entre 1 e 999.")]
        public int Pagamento { get; set; }

        /// <summary>
        /// Dataset: Negócios
        /// DataType: String 30 "32768"
        /// Allow nulls: (True)
        /// Property Name: DescCondicao
        /// Label: Descrição
        /// Description: Descrição da Condição de Pagamento
        /// </summary> 
        [Required]
        [MaxLength(30, ErrorMessage = "O campo aceita no máximo 30 caracteres.")]
        public string DesCondicao;

        /// <summary>
        /// Dataset: Negócios
        /// DataType: (12,2) float 8 "32768"
        /// Allow nulls: (True)
        /// Property Name: ValorPagamento
        /// Label: R$ Relação
        /// Description: R$ Relação
        /// </summary> 
        [Range(0, 999999999999999.99, ErrorMessage = "O campo aceita apenas valores entre 0 e 999999999999999.99.")]
        public decimal? ValorPagamento;

        /// <summary>
        /// Dataset: Negócios
        /// DataType: Auto-increment 4 "32768"
        /// Allow nulls: (True)
        /// Property Name: Avaliacao
        /// Label: Avaliacao
        /// Description: Numero da Avaliação de Entrada
        /// </summary> 
        [Range(0, 9999999, ErrorMessage = "O campo aceita apenas valores entre 0 e 9999999.")]
        public int? Avaliacao;

        /// <summary>
        /// Dataset: Negócios
        /// DataType: Integer 4 "32768"
        /// Allow nulls: (True)
        /// Property Name: Grupo
        /// Label: Grupo
        /// Description: Grupo da administradora de consorcio
        /// </summary> 
        [Range(0, 999999, ErrorMessage = "O campo aceita apenas valores entre 0 e 999999.")]
        public int? Grupo { get; set; }

        /// <summary>
        /// Range 0 to 999999 is a value limit, not a digit count: 1000000 fails.
        /// </summary>
        [Range(0, 999999, ErrorMessage = "O campo aceita apenas valores entre 0 e 999999.")]
        public int? Cota { get; set; }

        /// <summary>
        /// Range 0 to 99999999 is a value limit, not a digit count: 100000000 fails.
        /// </summary>
        [Range(0, 99999999, ErrorMessage = "O campo aceita apenas valores entre 0 e 99999999.")]
        public int? Administradora { get; set; }
    }

    /// <summary>
    /// An optional item on a simulation: published code, description, value and system code.
    /// </summary>
    public class ParametrosOpcionaisModel
    {
        /// <summary>
        /// Dataset: Negócios
        /// DataType: String 1023 "SIS025L"
        /// Allow nulls: (True)
        /// Property Name: CODIGOOPCIONAL
        /// Label: Codigo Pub
        /// Description: Código Pub Opcional
        /// </summary> 
        [Required]
        [MaxLength(6, ErrorMessage = "O campo aceita no máximo 6 caracteres.")]
        public string CodigoOpcional { get; set; }

        /// <summary>
        /// Dataset: Negócios
        /// DataType: String 40 "Frisos Etb rock up"
        /// Allow nulls: (True)
        /// Property Name: DESCOPCIONAL
        /// Label: Descrição
        /// Description: Descrição Opcional
        /// </summary> 
        [MaxLength(40, ErrorMessage = "O campo aceita no máximo 40 caracteres.")]
        public string DesOpcional { get; set; }

        /// <summary>
        /// Dataset: Negócios
        /// DataType: (14,2) float 8 "Junho 18 12:00:00 AM 2015"
        /// Property Name: VALOROPCIONAL
        /// Label: Valor
        /// Description: Valor Opcional
        /// </summary> 
        [Required]
        [Range(0, 999999999999999.99, ErrorMessage = "O campo aceita apenas valores entre 0 e 999999999999999.99.")]
        public decimal? ValorOpcional { get; set; }

        /// <summary>
        /// Dataset: Negócios
        /// DataType: Long String 2147483647 "1205887161"
        /// Allow nulls: (True)
        /// Property Name: OPCIONAL
        /// Label: Opcional
        /// Description: Codigo Sistema Opcional
        /// </summary> 
        [Range(0, 999999, ErrorMessage = "O campo aceita apenas valores entre 0 e 999999.")]
        public int Opcional { get; set; }
    }
    
    /// <summary>
    /// Selecionados is a single comma-separated string of optional-item codes, e.g. "555,222,234,".
    /// Callers must split it and skip the empty entry left by the trailing comma.
    /// </summary>
    public class ObterObjetoOpcionaisModel
    {
        /// <summary>
        /// Dataset: Negócios
        /// DataType: Long String 2147483647 "555,222,234,"
        /// Allow nulls: (True)
        /// Property Name: Selecionados
        /// Label: Selecionados
        /// Description: Codigos dos opcionais selecionados
        /// </summary>
        public string Selecionados { get; set; }
    }

    /// <summary>
    /// Selecionados holds accessory codes separated by spaces, e.g. "3231777 3233566 8234567 ". The
    /// trailing separator leaves an empty token when split.
    /// </summary>
    public class ObterObjetoAcessoriosModel
    {
        /// <summary>
        /// Dataset: Negócios
        /// DataType: Small Integer 4 "32767"
        /// Allow nulls: (True)
        /// Property Name: EMPRESA
        /// Label: EMPRESA
        /// Description: Codigo da Empresa
        /// </summary>
        public int Empresa { get; set; }

        /// <summary>
        /// Dataset: Negócios
        /// DataType: Long String 2147483647 "3231777 3233566 8234567 "
        /// Allow nulls: (True)
        /// Property Name: Selecionados
        /// Label: Selecionados
        /// Description: Codigos dos acessorios selecionados
        /// </summary>
        public string Selecionados { get; set; }
    }
    
    
    /// <summary>
    /// Outcome of saving a simulation: the sequence allocated, a message and the contact created or
    /// reused.
    /// </summary>
    public class ResultadoNegociacaoFAA
    {   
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
        /// Mensagem
        /// </summary> 
        public string Mensagem { get; set; }

        /// <summary>
        /// Dataset: Oficina
        /// DataType: Auto-increment 4 "2147483647"
        /// Allow nulls: (True)
        /// Property Name: CONTATO
        /// Label: Contato
        /// Description: Numero de contato (PK)
        /// </summary> 
        public long? Contato { get; set; }
    }    

    /// <summary>
    /// Input and output envelope for saving a simulation. Company, branch and user come from the
    /// session. Contato and Sequencia identify the record and are filled back with MensagemRetorno
    /// after the save.
    /// </summary>
    public class DadosGravarSimulacao
    {
        /// <summary>
        /// Dataset: Usuário
        /// DataType: Small Integer 4 "32767"
        /// Allow nulls: (True)
        /// Property Name: EMPRESA
        /// Label: Empresa
        /// Description: Empresa desta filial
        /// </summary> 
        public int Empresa { get; set; }

        /// <summary>
        /// Dealer branch the simulation is saved under.
        /// </summary>
        public int Revenda { get; set; }

        /// <summary>
        /// User who runs the save. This is kept apart from the sale's salesperson.
        /// </summary>
        public int UsuarioAplicacao { get; set; }

        /// <summary>
        /// Dataset: Oficina
        /// DataType: Auto-increment 4 "2147483647"
        /// Allow nulls: (True)
        /// Property Name: CONTATO
        /// Label: Contato
        /// Description: Numero de contato (PK)
        /// </summary> 
        public long? Contato { get; set; }        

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
        /// Message written back by the save for display to the user.
        /// </summary>
        public string MensagemRetorno { get; set; }

        /// <summary>
        /// Representa os campos da tabela de Neg_Negociacao [ParametrosGravarSimulacao Model]
        /// </summary>        
        public ParametrosGravarSimulacao Parametros { get; set; }

    }   

    /// <summary>
    /// Vei_PropostaAuxiliar
    /// </summary>
    public class VeiPropostaAuxiliar
    {
        /// <summary>
        /// Dataset: Negócios
        /// DataType: Integer 4 "12345"
        /// Allow nulls: (True)
        /// Property Name: PROPOSTA 
        /// Label: Proposta        
        /// </summary> 
        public int Proposta { get; set; }

        /// <summary>
        /// Dataset: Contato
        /// DataType: Auto-increment 4 "2147483647"
        /// Allow nulls: (True)
        /// Property Name: CONTATO
        /// Label: Contato
        /// Description: Numero de contato (PK)
        /// </summary> 
        public long Contato { get; set; }

        /// <summary>
        /// Dataset: Negócios
        /// DataType: String 1 "0"
        /// Allow nulls: (True)
        /// Property Name: SITUACAO
        /// Label: Situação
        /// Description: Estado atual da proposta
        /// </summary> 
        [MaxLength(1, ErrorMessage = "O campo aceita no máximo 1 caractere.")]
        [RegularExpression("[0125789I]", ErrorMessage = "O campo aceita apenas os valores 0 -> Proposta Aberta 1 -> Proposta Pendente de Aprovação 2 -> Proposta Aprovada (Gerencial) 5 -> Proposta Aprovada (Financeiro) 7 -> Nota Fiscal Emitida 8 -> Rejeitada 9 -> Encerrada I -> Interna.")]
        public string Situacao { get; set; }

        /// <summary>
        /// Dataset: Negócios
        /// DataType: String 10 "0"
        /// Allow nulls: (True)
        /// Property Name: SITUACAO2
        /// Label: Situação2
        /// Description: Segundo estado da proposta
        /// </summary> 
        public string Situacao2 { get; set; }

        /// <summary>
        /// Dataset: Negócios
        /// DataType: String 20 "123456"
        /// Allow nulls: (True)
        /// Property Name: VEICULO
        /// Label: Chassi do veículo
        /// Description: Codigo do veiculo
        /// </summary> 
        public string Veiculo { get; set; }

        /// <summary>
        /// Dataset: Negócios
        /// DataType: Long String 2147483647 "S"
        /// Allow nulls: (True)
        /// Property Name: FIRMORDER
        /// Label: FIRMORDER
        /// </summary> 
        [RegularExpression("[SN]", ErrorMessage = "O campo aceita apenas os valores S ou N.")]
        public char? FirmOrder { get; set; }

        /// <summary>
        /// Dataset: Negócios
        /// DataType: Integer 4 "32768"
        /// Allow nulls: (True)
        /// Property Name: PEDIDO
        /// Label: Nota fiscal
        /// Description: Numero da nota fiscal do pedido de venda
        /// </summary> 
        [Range(0, 9999999, ErrorMessage = "O campo aceita apenas valores entre 0 e 9999999.")]
        public int Pedido { get; set; }
    }
    
    /// <summary>
    /// Modelo de CondPagFinanciamento
    /// </summary>
    public class CondPagFinanciamentoModel
    {     
        /// <summary>
        /// Dataset: Negócios
        /// DataType: Small Integer 4 "32768"
        /// Allow nulls: (True)
        /// Property Name: CONDPAGFINANCIAMENTO
        /// Label: Código
        /// </summary> 
        [Range(0, 999, ErrorMessage = "O campo aceita apenas valores entre 0 e 999.")]
        public int CondPagFinanciamento;

        /// <summary>
        /// Dataset: Negócios
        /// DataType: String 30 "FIN 180 DIAS"
        /// Allow nulls: (True)
        /// Property Name: DESCONDPAGFINANCIAMENTO
        /// Label: Descrição
        /// </summary> 
        [MaxLength(30, ErrorMessage = "O campo aceita no máximo 30 caracteres.")]
        public string DesCondPagFinanciamento;
    }

    /// <summary>
    /// Esse modelo faz referencia aos campos usados para cadastrar um > acessorio novo na negociação.
    /// </summary>    
    public class ObjetoAcessorioModel
    {
        /// <summary>
        /// Dataset: Negócios
        /// DataType: String 22 "Pneu Goodyear 19..."
        /// Allow nulls: (True)
        /// Property Name: Acessorio
        /// Label: Acessorio
        /// Description: Codigo do acessorio
        /// </summary> 
        [Required]
        [MaxLength(22, ErrorMessage = "O campo aceita no máximo 22 caracteres.")]
        public string Acessorio { get; set; }

        /// <summary>
        /// Dataset: Negócios
        /// DataType: String 40 "Goodyear 195/65 R15 91H"
        /// Allow nulls: (True)
        /// Property Name: Descricao
        /// Label: Descrição
        /// Description: Descrição Acessorio
        /// </summary> 
        [Required]
        [MaxLength(40, ErrorMessage = "O campo aceita no máximo 40 caracteres")]
        public string DesAcessorio { get; set; }

        /// <summary>
        /// Dataset: Negócios
        /// DataType: String "N"
        /// Property Name: Somar
        /// Description: Soma o produto na negociação (S), Não soma o produto na negociação (N)
        /// </summary> 
        [DefaultValue("N")]
        public string Somar { get; set; }

        /// <summary>
        /// Dataset: Negócios        
        /// Property Name: SomarDesc
        /// Description: Soma o produto na negociação ou não
        /// </summary> 
        [DefaultValue("Não somado")]
        public string SomarDesc { get; set; }

        /// <summary>
        /// Dataset: Negócios
        /// DataType: (12,5) float 8 "8.9900000000000002..."
        /// Allow nulls: (True)
        /// Property Name: Valor
        /// Label: Valor
        /// Description: Valor Acessorio
        /// </summary> 
        [Range(0, 999999999999999.99, ErrorMessage = "O campo aceita apenas valores entre 0 e 999999999999999.99.")]
        [DefaultValue(0)]
        public decimal Valor { get; set; }

        /// <summary>
        /// Lowest price the accessory may be sold for. It defaults to 0, meaning no floor.
        /// </summary>
        [DefaultValue(0)]
        [Range(0, 999999999999999.99, ErrorMessage = "O campo aceita apenas valores entre 0 e 999999999999999.99.")]
        public decimal ValorMinimo {get;set;}
    }
    

    /// <summary>
    /// ModelParams_ProcurarSimulacao
    /// </summary>
    public class ProcurarSimulacaoRequest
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
        /// DataType: String 20 "123456"
        /// Allow nulls: (True)
        /// Property Name: VEICULO
        /// Label: Chassi do veículo
        /// </summary> 
        public string Veiculo { get; set; }
    }

    /// <summary>
    /// Vehicle data and prices found for a chassis when searching for a simulation.
    /// </summary>
    public class ProcurarSimulacaoResult
    {
        public DadosVeiculoNegociacaoModel InfoVeiculo { get; set; }
        /// <summary>
        /// Base price used for the simulation. ValorVenda is the selling price and is kept apart
        /// from it.
        /// </summary>
        public decimal ValorBase { get; set; }

        public decimal ValorVenda { get; set; }
    }
}
