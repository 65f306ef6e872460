using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.VEP.Contatos
{
    /// <summary>
    /// Portfolio row for a client; months 1 to 4 follow the column order of the list and may be
    /// null.
    /// </summary>
    public class ContatosCarteiraClientesModel
    {
        /// <summary>
        /// Código do vendedor
        /// </summary>
        public int Vendedor { get; set; }
        /// <summary>
        /// Nome do vendedor
        /// </summary>
        public string NomeVendedor { get; set; }
        /// <summary>
        /// Código do cliente
        /// </summary>
        public int Cliente { get; set; }
        /// <summary>
        /// Nome do cliente
        /// </summary>
        public string NomeCliente { get; set; }
        /// <summary>
        /// Telefone compacto
        /// </summary>
        public string Telefone { get; set; }
        /// <summary>
        /// Celular compacto
        /// </summary>
        public string Celular { get; set; }
        /// <summary>
        /// E-mail casa
        /// </summary>
        public string EmailCasa { get; set; }
        /// <summary>
        /// E-mail trabalho
        /// </summary>
        public string EmailTrabalho { get; set; }
        /// <summary>
        /// Segmento
        /// </summary>
        public string DesSegmento { get; set; }
        /// <summary>
        /// Valor comprado referente ao primeiro mês da lista
        /// </summary>
        public decimal? Mes1 { get; set; }
        /// <summary>
        /// Valor comprado referente ao segundo mês da lista
        /// </summary>
        public decimal? Mes2 { get; set; }
        /// <summary>
        /// Valor comprado referente ao terceiro mês da lista
        /// </summary>
        public decimal? Mes3 { get; set; }
        /// <summary>
        /// Valor comprado referente ao quarto mês da lista
        /// </summary>
        public decimal? Mes4 { get; set; }
        /// <summary>
        /// Média dos valores comparados dos meses da lista
        /// </summary>
        public decimal? Media { get; set; }
        /// <summary>
        /// Classificação cliente
        /// </summary>
        public string ClassificacaoCliente { get; set; }
        /// <summary>
        /// Data da última nota
        /// </summary>
        public DateTime? DataUltimaNota { get; set; }
        /// <summary>
        /// Status cliente
        /// </summary>
        public string StatusCliente { get; set; }
        /// <summary>
        /// Dias
        /// </summary>
        public int? Dias { get; set; }
        /// <summary>
        /// Status dos dias
        /// </summary>
        /// <example>A --> Atrasado  E --> Em dia U --> Último Dia</example>
        [RegularExpression("[AEU]", ErrorMessage = "A --> Atrasado  E --> Em dia U --> Último Dia")]
        public char StatusDias { get; set; }
        /// <summary>
        /// Descrição do status dos dias
        /// </summary>
        public string DesStatusDias { get; set; }
        /// <summary>
        /// Logradouro entrega
        /// </summary>
        public string LogradouroEntrega { get; set; }
        /// <summary>
        /// Bairro entrega
        /// </summary>
        public string BairroEntrega { get; set; }
        /// <summary>
        /// Cidade
        /// </summary>
        public string Cidade { get; set; }
        /// <summary>
        /// Classe de peças RENNOTIA
        /// </summary>
        public char? ClassePecasRennotia { get; set; }
        /// <summary>
        /// Próximo contato RENNOTIA do cliente caso já estiver na agenda do RENNOTIA
        /// </summary>
        public DateTime? DtaProxContato { get; set; }
    }

    /// <summary>
    /// Per-salesperson counts by status and class, each paired with its percentage.
    /// </summary>
    public class GestaoPerfilCarteiraVendedorModel
    {
        /// <summary>
        /// Nome do vendedor
        /// </summary>
        [MaxLength(50)]
        public string NomeVendedor { get; set; }
        /// <summary>
        /// Quantidade de clientes ativos
        /// </summary>
        public int Ativo { get; set; }
        /// <summary>
        /// Quantidade de clientes em risco
        /// </summary>
        public int EmRisco { get; set; }
        /// <summary>
        /// Quantidade de clientes inativando
        /// </summary>
        public int Inativando { get; set; }
        /// <summary>
        /// Quantidade de clientes inativos
        /// </summary>
        public int Inativo { get; set; }
        /// <summary>
        /// Total status cliente
        /// </summary>
        public int TotalStatusCliente { get; set; }
        /// <summary>
        /// Quantidade de clientes cliente 1
        /// </summary>
        public int Cliente1 { get; set; }
        /// <summary>
        /// Quantidade de clientes cliente 2
        /// </summary>
        public int Cliente2 { get; set; }
        /// <summary>
        /// Quantidade de clientes cliente 3
        /// </summary>
        public int Cliente3 { get; set; }
        /// <summary>
        /// Total classificação cliente
        /// </summary>
        public int TotalClassificacaoCliente { get; set; }
        /// <summary>
        /// Percentual clientes ativos
        /// </summary>
        public double PercentualAtivo { get; set; }
        /// <summary>
        /// Percentual clientes em risco
        /// </summary>
        public double PercentualEmRisco { get; set; }
        /// <summary>
        /// Percentual clientes inativando
        /// </summary>
        public double PercentualInativando { get; set; }
        /// <summary>
        /// Percentual clientes inativo
        /// </summary>
        public double PercentualInativo { get; set; }
        /// <summary>
        /// Percentual clientes cliente 1
        /// </summary>
        public double PercentualCliente1 { get; set; }
        /// <summary>
        /// Percentual clientes cliente 2
        /// </summary>
        public double PercentualCliente2 { get; set; }
        /// <summary>
        /// Percentual clientes cliente 3
        /// </summary>
        public double PercentualCliente3 { get; set; }
    }

    public class PreparaContatosCarteiraModel
    {
        /// <summary>
        /// Whether to show the top-client flag column.
        /// </summary>
        public bool ExibeMarDesTopClienteRennotia { get; set; }
    }

    /// <summary>
    /// Contact counts per tab.
    /// </summary>
    public class SomaContatosModel
    {
        public int QuantidadesCarteira { get; set; }
        public int QuantidadesAgenda { get; set; }
        public int QuantidadesEmAndamento { get; set; }
        public int QuantidadesExpedicao { get; set; }
    }
}
