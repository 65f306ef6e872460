using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.VEP.Gestao
{
    /// <summary>
    /// Client criteria: status and credit flags select categories, and the text lists are
    /// comma-separated.
    /// </summary>
    public class ClienteModel : PecasModel
    {
        /// <summary>
        /// Status cliente ativo
        /// </summary>
        public bool StatusClienteAtivo { get; set; }
        /// <summary>
        /// Status cliente em risco
        /// </summary>
        public bool StatusClienteEmRisco { get; set; }
        /// <summary>
        /// Status cliente Inativando
        /// </summary>
        public bool StatusClienteInativando { get; set; }
        /// <summary>
        /// Status cliente inativo
        /// </summary>
        public bool StatusClienteInativo {get;set;}
        /// <summary>
        /// Situação de crédito Não aprovado
        /// </summary>
        public bool SituacaoCreditoNaoAprovado { get; set; }
        /// <summary>
        /// Situação de crédito Aprovado
        /// </summary>
        public bool SituacaoCreditoAprovado { get; set; }
        /// <summary>
        /// Aceita ser contatado
        /// </summary>
        public bool AceitaSerContatado { get; set; }
        /// <summary>
        /// Cliente
        /// </summary>
        public int? Cliente { get; set; }
        /// <summary>
        /// Segmentos separados por ","
        /// </summary>
        public string Segmentos { get; set; }
        /// <summary>
        /// Nome do cliente
        /// </summary>
        public string NomeCliente { get; set; }
        /// <summary>
        /// Tipo de endereço
        /// </summary>
        /// <example>1 --> Endereço 1, 2 --> Endereço 2</example>
        [RegularExpression("[12]", ErrorMessage = "1 --> Endereço 1, 2 --> Endereço 2")]
        public int TipoEndereco { get; set; }
        /// <summary>
        /// Data cadastro Cliente inicial
        /// </summary>
        public DateTime? DataCadastroClienteInicial { get; set; }
        /// <summary>
        /// Data cadastro Cliente final
        /// </summary>
        public DateTime? DataCadastroClienteFinal { get; set; }
        /// <summary>
        /// Cidade
        /// </summary>
        public string Cidade { get; set; }
        /// <summary>
        /// Cep
        /// </summary>
        public string Cep { get; set; }
        /// <summary>
        /// Uf
        /// </summary>
        public string Uf { get; set; }
        /// <summary>
        /// Bairro
        /// </summary>
        public string Bairro { get; set; }
        /// <summary>
        /// Pessoa de contato
        /// </summary>
        public string PessoaDeContato { get; set; }
    }
    /// <summary>
    /// Sales and parts criteria; each initial/final pair bounds a range and null leaves that bound
    /// open.
    /// </summary>
    public class PecasModel
    {
        /// <summary>
        /// Data venda inicial
        /// </summary>
        public DateTime? DataVendaInicial { get; set; }
        /// <summary>
        /// Data venda final
        /// </summary>
        public DateTime? DataVendaFinal { get; set; }
        /// <summary>
        /// Data sem venda inicial
        /// </summary>
        public DateTime? DataSemVendaInicial { get; set; }
        /// <summary>
        /// Data sem venda final
        /// </summary>
        public DateTime? DataSemVendaFinal { get; set; }
        /// <summary>
        /// Dias venda
        /// </summary>
        public int? DiasVenda { get; set; }
        /// <summary>
        /// Dias período sem venda
        /// </summary>
        public int? DiasPeriodoSemVenda { get; set; }
        /// <summary>
        /// Grupos de peças separados por ","
        /// </summary>
        public string GrupoDePecas { get; set; }
        /// <summary>
        /// Categorias de peças separados por ","
        /// </summary>
        public string CategoriasDePecas { get; set; }
        /// <summary>
        /// Total vendas inicial
        /// </summary>
        public decimal? TotalVendasInicial { get; set; }
        /// <summary>
        /// Total vendas final
        /// </summary>
        public decimal? TotalVendasFinal { get; set; }
        /// <summary>
        /// Média compras inicial
        /// </summary>
        public decimal? MediaComprasInicial { get; set; }
        /// <summary>
        /// Média compras final
        /// </summary>
        public decimal? MediaComprasFinal { get; set; }
        /// <summary>
        /// Considerar Média
        /// </summary>
        /// <example>1 --> Média Últimos 12 meses, 2 --> Média Ano Fiscal</example>
        [RegularExpression("[12]", ErrorMessage = "1 --> Média Últimos 12 meses, 2 --> Média Ano Fiscal")]
        public int? ConsiderarMedia { get; set; }
        /// <summary>
        /// Recência
        /// </summary>
        /// <example>1 --> Acima de, 2 --> Igual a, 3 --> Abaixo de</example>
        [RegularExpression("[123]", ErrorMessage = "1 --> Acima de, 2 --> Igual a, 3 --> Abaixo de")]
        public int? Recencia { get; set; }
        /// <summary>
        /// Dias Recência
        /// </summary>
        public int? DiasRecencia { get; set; }
        /// <summary>
        /// Itens
        /// </summary>
        public string Itens { get; set; }
    }
}
