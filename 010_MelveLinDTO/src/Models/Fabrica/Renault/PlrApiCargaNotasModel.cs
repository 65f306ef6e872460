/*
 * Defines the invoice load through four kinds of shapes. The first is a flat row that mixes
 * invoice header, customer, seller and item fields. The second is the nested document sent out, an
 * invoice holding items (each with a product) plus one seller and one client. The third is a reply
 * with received and processed totals and the rejected lines. The fourth is a request that adds a
 * demand date range to the shared filters. Only the JSON attributes carry rules: on
 * reference-typed properties, NullValueHandling.Ignore drops the key when the value is null.
 */
using System;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Fabrica.Renault
{
    /// <summary>
    /// Flat row mixing invoice number, series and status, customer identity and contact data,
    /// seller, and item price, discount, margin and quantity in one object.
    /// </summary>
    public class PlrApiCargaNotasModel
    {
        public int NumeroNotaFiscal { get; set; }
        public string SerieNotaFiscal { get; set; }
        public string FisJur { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        /// <summary>
        /// Null when the invoice has no cancellation date.
        /// </summary>
        public DateTime? DataCancelamentoNota { get; set; }
        public string StatusNf { get; set; }
        public string ItemEstoquePub { get; set; }
        public int CodigoVendedor { get; set; }
        public string NomeVendedor { get; set; }
        /// <summary>
        /// Cpf and Cnpj are separate fields here, while the outgoing client has a single CpfCnpj
        /// field.
        /// </summary>
        public string Cpf { get; set; }
        public string Cnpj { get; set; }
        public string Nome { get; set; }
        public string Categoria { get; set; }
        public string Residencial { get; set; }
        public string Celular { get; set; }
        public DateTime? PrimeiraCompra { get; set; }
        public string Municipio { get; set; }
        public string Uf { get; set; }
        public string Email { get; set; }
        public string Contato { get; set; }
        /// <summary>
        /// Held as a number here, while the outgoing CepEndereco is a string.
        /// </summary>
        public int Cep { get; set; }
        public string DesCategoria { get; set; }
        public string DesItemEstoque { get; set; }
        public DateTime? DataEntradaSaida { get; set; }
        public decimal PerDesconto { get; set; }
        public decimal Margem { get; set; }
        public string Condicao { get; set; }
        public string TipoFat { get; set; }
        public decimal ValorVenda { get; set; }
        public int Quantidade { get; set; }
        public int CodFornec { get; set; }
        public string Logradouro { get; set; }
        public string Complemento { get; set; }
        public int CodMunicipio { get; set; }
        public int IdConcessionaria { get; set; }
        public int FilialId { get; set; }
        public decimal CustoMedioVenda { get; set; }
        public string DescricaoLinha { get; set; }
        public string TipoTransacao { get; set; }
        /// <summary>
        /// An Int16, so it holds only values from -32768 to 32767.
        /// </summary>
        public Int16 Contador { get; set; }
        /// <summary>
        /// Nullable, so it stays null when no return invoice number is given.
        /// </summary>
        public int? NfeDevolucaoNumeroNotaFiscal { get; set; }
        public int? CodFiscalOperacao { get; set; }
        /// <summary>
        /// On a return (DEV) row, the number of the invoice it refers to; null when the query gives none.
        /// </summary>
        public int? CodRefNotaFiscal { get; set; }
    }

    /// <summary>
    /// Outgoing invoice document made of header and address fields, a sequence of items, and one
    /// seller and one client object.
    /// </summary>
    public class PlrApiCargaNotasEnvio
    {
        public string Id { get; set; }
        public int CodigoGrupo { get; set; }
        public int CodigoEmpresa { get; set; }
        /// <summary>
        /// Written under the key numero; as an int it is always written, 0 included.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "numero", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int Numero { get; set; }
        public string Serie { get; set; }
        public Nullable<DateTime> DataVenda { get; set; }
        public string CondicaoPagamento { get; set; }
        public string TipoFaturamento { get; set; }
        public DateTime? DataCancelamentoDevolucao { get; set; }
        public string StatusLinha { get; set; }
        [Newtonsoft.Json.JsonProperty(PropertyName = "tipo", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Tipo { get; set; }
        public int? NumeroDevolucao { get; set; }
        public string CepEndereco { get; set; }
        public string RuaEndereco { get; set; }
        public int NumeroEndereco { get; set; }
        public string ComplementoEndereco { get; set; }
        [Newtonsoft.Json.JsonProperty(PropertyName = "itens", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public IEnumerable<PlrApiCargaNotasEnvioItem> Itens { get; set; }
        public PlrApiCargaNotasEnvioVendedor Vendedor { get; set; }
        public PlrApiCargaNotasEnvioCliente Cliente { get; set; }
    }

    /// <summary>
    /// One invoice line with its classification group, discount percentage, profit margin, total
    /// sold, quantity and Cmv, with the product nested under produto.
    /// </summary>
    public class PlrApiCargaNotasEnvioItem
    {
        public string Id { get; set; }
        public string GrupoClassificacao { get; set; }
        public decimal PercentualDesconto { get; set; }
        public decimal MargemLucro { get; set; }
        public decimal ValorTotalVendido { get; set; }
        public int QuantidadeVendida { get; set; }
        public decimal Cmv { get; set; }
        [Newtonsoft.Json.JsonProperty(PropertyName = "produto", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public PlrApiCargaNotasEnvioProduto Produto { get; set; }

    }
    /// <summary>
    /// Product reference pairing a manufacturer code with that manufacturer's item code and a name.
    /// </summary>
    public class PlrApiCargaNotasEnvioProduto
    {
        public string Id { get; set; }
        public int CodigoFabricante { get; set; }
        public string CodigoItemFabricante { get; set; }
        [Newtonsoft.Json.JsonProperty(PropertyName = "nome", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Nome { get; set; }
    }
    /// <summary>
    /// Seller object; Codigo is a string here, though the flat row holds CodigoVendedor as an int.
    /// </summary>
    public class PlrApiCargaNotasEnvioVendedor
    {
        public string Id { get; set; }
        /// <summary>
        /// The attribute binds to Codigo despite the blank line that follows, since an attribute
        /// attaches to the next declared member.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "codigo", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        
        public string Codigo { get; set; }
        [Newtonsoft.Json.JsonProperty(PropertyName = "nome", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Nome { get; set; }
    }
    /// <summary>
    /// Client object holding identity fields (cpfCnpj, nome, classificacao), location fields
    /// (municipio, uf) and several contact fields; the keyed strings are omitted when null.
    /// </summary>
    public class PlrApiCargaNotasEnvioCliente
    {
        public string Id { get; set; }
        [Newtonsoft.Json.JsonProperty(PropertyName = "cpfCnpj", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string CpfCnpj { get; set; }
        [Newtonsoft.Json.JsonProperty(PropertyName = "nome", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Nome { get; set; }
        [Newtonsoft.Json.JsonProperty(PropertyName = "classificacao", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Classificacao { get; set; }
        public Nullable<DateTime> DataPrimeiraCompra { get; set; }
        [Newtonsoft.Json.JsonProperty(PropertyName = "municipio", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Municipio { get; set; }
        [Newtonsoft.Json.JsonProperty(PropertyName = "uf", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Uf { get; set; }
        public string EmailContato { get; set; }
        public string NomeContato { get; set; }
        [Newtonsoft.Json.JsonProperty(PropertyName = "telefone", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Telefone { get; set; }
        public string TelefoneContato { get; set; }
        public string CelularContato { get; set; }
        public string CodigoMunicipio { get; set; }
        [Newtonsoft.Json.JsonProperty(PropertyName = "tipo", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int Tipo { get; set; }
    }

    /// <summary>
    /// Reply with the count of lines received, the count processed, and the lines that were
    /// rejected.
    /// </summary>
    public class PlrApiCargaNotasRetorno
    {
        [Newtonsoft.Json.JsonProperty(PropertyName = "totalReceived")]
        public int TotalReceived { get; set; }
        [Newtonsoft.Json.JsonProperty(PropertyName = "totalProcessed")]
        public int TotalProcessed { get; set; }
        /// <summary>
        /// Has no attribute, but Json.NET matches names case-insensitively on read, so an
        /// invalidLines key fills it; it stays null when the reply lacks the key.
        /// </summary>
        public List<PlrApiCargaNotasRetornoLinhaInvalida> InvalidLines { get; set; }
    }

    /// <summary>
    /// Pairs a rejected line with its error text.
    /// </summary>
    public class PlrApiCargaNotasRetornoLinhaInvalida
    {
        [Newtonsoft.Json.JsonProperty(PropertyName = "line")]
        public PlrApiCargaNotasRetornoLinha Line { get; set; }
        [Newtonsoft.Json.JsonProperty(PropertyName = "error")]
        public string Error { get; set; }
    }

    public class PlrApiCargaNotasRetornoLinha
    {
        [Newtonsoft.Json.JsonProperty(PropertyName = "numeroNota")]
        public string NumeroNota { get; set; }
        [Newtonsoft.Json.JsonProperty(PropertyName = "serieNota")]
        public string SerieNota { get; set; }
    }

    /// <summary>
    /// Both dates are non-nullable, so an unset range starts and ends at DateTime.MinValue.
    /// </summary>
    public class PlrApiCargaNotasRequest : PlrApiCargaRequestModel
    {
        public DateTime DataInicioCalculoDemanda { get; set; }
        public DateTime DataFimCalculoDemanda { get; set; }
    }

}
