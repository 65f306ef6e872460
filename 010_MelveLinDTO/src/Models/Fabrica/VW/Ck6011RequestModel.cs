/*
 * Newtonsoft.Json models for a service-order payload. OrdemServicoPecasOficinaModel wraps a ck6011
 * list, and each Ck6011 carries Ck6021 part lines, Ck6031 service lines and one Ck6041 vehicle and
 * customer block. Ck6041 nests Ck6042, which holds the city, uf, cep, telefones and emails.
 * JsonProperty ties each property to a fixed snake_case key, while JsonIgnore properties are
 * neither read from nor written to JSON and must be filled by code. Ck6041E42Model puts the Ck6041
 * and Ck6042 fields into one flat object, alongside email and phone fields and their Autoriza
 * flags.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.VW
{
    public class OrdemServicoPecasOficinaModel
    {
        [JsonProperty("ck6011")]
        public List<Ck6011> ListaCk6011 { get; set; }
    }

    public class Ck6011
    {
        [JsonProperty("numero_do_dn")]
        public string NumeroDn { get; set; }

        [JsonProperty("numero_da_os")]
        public string NumeroOrdemServico { get; set; }

        [JsonProperty("data_e_hora_da_abertura_da_os")]
        public string DtAberturaOrdemServico { get; set; }

        [JsonProperty("data_e_hora_do_fechamento_da_os")]
        public string DtFechamentoOrdemServico { get; set; }

        [JsonProperty("fonte_pagadora")]
        public string FontePagadora { get; set; }

        /// <summary>
        /// Order totals are nullable decimals: a missing key or a JSON null leaves null, not 0, so
        /// any sum over them has to handle null.
        /// </summary>
        [JsonProperty("valor_total_liquido_das_pecas_na_os")]
        public decimal? TotalPecaOrdemServico { get; set; }

        [JsonProperty("valor_total_liquido_da_mao_de_obra_na_os")]
        public decimal? TotalMaoDeObraOrdemServico { get; set; }

        /// <summary>
        /// These three are JsonIgnore'd, so deserializing a payload always leaves them null; they
        /// only hold values that code assigns.
        /// </summary>
        [JsonIgnore]
        public int? CodContato { get; set; }

        [JsonIgnore]
        public DateTime? DtUltimaAlteracao { get; set; }

        [JsonIgnore]
        public int? SituacaoOs { get; set; }

        [JsonProperty("ck6021")]
        public List<Ck6021> DadosPecasCk6021 { get; set; }

        [JsonProperty("ck6031")]
        public List<Ck6031> DadosServicoCk6031 { get; set; }

        [JsonProperty("ck6041")]
        public Ck6041 DadosVeiculoCk6041 { get; set; }
    }

    public class Ck6021
    {
        [JsonProperty("codigo_da_peca")]
        public string NumeroPeca { get; set; }

        [JsonProperty("descricao_da_peca")]
        public string DescricaoPeca { get; set; }

        [JsonProperty("quantidade_da_peca")]
        public decimal? QuantidadePeca { get; set; }

        [JsonProperty("valor_total_liquido_da_peca")]
        public decimal? VlrTotalLiqPeca { get; set; }

        /// <summary>
        /// This is not part of the JSON; it is filled only by code and stays null after
        /// deserialization.
        /// </summary>
        [JsonIgnore]
        public decimal? VlrAcumuladoPecas { get; set; }

        /// <summary>
        /// There are two promo-code fields here. The JsonIgnore string is internal only, while the
        /// list below is what is read from and written to codigo_promocional.
        /// </summary>
        [JsonIgnore]
        public string CodPromocional { get; set; }

        [JsonProperty("codigo_promocional")]
        public List<string> CodigoPromocional { get; set; }
    }

    public class Ck6031
    {
        [JsonProperty("cos")]
        public string Cos { get; set; }

        /// <summary>
        /// This is a non-nullable int. A missing key leaves 0, and a JSON null makes Newtonsoft
        /// throw during deserialization instead of producing a value.
        /// </summary>
        [JsonProperty("tipo_de_servico")]
        public int TipoServico { get; set; }

        [JsonProperty("descricao_do_servico")]
        public string DescricaoServico { get; set; }

        [JsonProperty("hora_vendida")]
        public decimal? HoraVendida { get; set; }

        [JsonProperty("valor_total_liquido_da_mao_de_obra")]
        public decimal? VlrTotalLiqMaoDeObra { get; set; }

        /// <summary>
        /// This is filled only by code and is null after deserialization.
        /// </summary>
        [JsonIgnore]
        public decimal? VlrAcumuladoMaoDeObra { get; set; }
    }

    public class Ck6041
    {
        [JsonProperty("chassi_do_veiculo")]
        public string NroChassiVeiculo { get; set; }

        [JsonProperty("placa_do_veiculo")]
        public string PlacaVeiculo { get; set; }

        [JsonProperty("quilometragem_do_veiculo")]
        public decimal? QuilometragemVeiculo { get; set; }

        [JsonProperty("nome_do_cliente")]
        public string NomeCliente { get; set; }

        [JsonProperty("indicador")]
        public string Indicador { get; set; }

        [JsonProperty("cpf_cnpj")]
        public string CpfCnpj { get; set; }

        [JsonProperty("endereco")]
        public string Endereco { get; set; }

        [JsonProperty("numero")]
        public string Numero { get; set; }

        [JsonProperty("complemento")]
        public string Complemento { get; set; }

        [JsonProperty("bairro")]
        public string Bairro { get; set; }

        /// <summary>
        /// The city, uf, cep and contact lists live in this nested object, so reaching them means
        /// going through Ck6041 to Ck6042. It is null when the ck6042 key is absent.
        /// </summary>
        [JsonProperty("ck6042")]
        public Ck6042 DadosEnderecoCk6042 { get; set; }
    }

    public class Ck6042
    {
        [JsonProperty("cidade")]
        public string Municipio { get; set; }

        [JsonProperty("uf")]
        public string Uf { get; set; }

        [JsonProperty("cep")]
        public string Cep { get; set; }

        /// <summary>
        /// Both lists stay null, not empty, when their key is absent.
        /// </summary>
        [JsonProperty("telefones")]
        public List<TeltaRaTelefoneModel> ListaTelefones { get; set; }

        [JsonProperty("emails")]
        public List<TeltaRaEmailModel> ListaEmail { get; set; }
    }

    public class Ck6041E42Model
    {
        /// <summary>
        /// Without JsonProperty, these flat fields serialize under their C# names rather than the
        /// snake_case keys used by Ck6041 and Ck6042.
        /// </summary>
        public string NroChassiVeiculo { get; set; }

        public string PlacaVeiculo { get; set; }

        public decimal? QuilometragemVeiculo { get; set; }

        public string NomeCliente { get; set; }

        public string Indicador { get; set; }

        public string CpfCnpj { get; set; }

        public string Endereco { get; set; }

        public string Numero { get; set; }

        public string Complemento { get; set; }

        public string Bairro { get; set; }

        public string Municipio { get; set; }

        public string Uf { get; set; }

        public string Cep { get; set; }

        /// <summary>
        /// Every contact field from here down is JsonIgnore'd, so the JSON form of this model
        /// carries only the fields above.
        /// </summary>
        [JsonIgnore]
        public string EmailPessoal { get; set; }

        [JsonIgnore]
        public string AutorizaPesquisaEmailPes { get; set; }

        [JsonIgnore]
        public string AutorizaContatoEmailPes { get; set; }

        [JsonIgnore]
        public string EmailTrabalho { get; set; }

        [JsonIgnore]
        public string AutorizaPesquisaEmailTrab { get; set; }

        [JsonIgnore]
        public string AutorizaContatoEmailTrab { get; set; }

        [JsonIgnore]
        public string TelefoneCelular { get; set; }

        [JsonIgnore]
        public string AutorizaPesquisaCelular { get; set; }

        [JsonIgnore]
        public string AutorizaContatoCelular { get; set; }

        [JsonIgnore]
        public string TelefoneComercial { get; set; }

        [JsonIgnore]
        public string AutorizaPesquisaTelComer { get; set; }

        [JsonIgnore]
        public string AutorizaContatoTelComer { get; set; }

        [JsonIgnore]
        public string TelefoneResidencial { get; set; }

        [JsonIgnore]
        public string AutorizaPesquisaTelRes { get; set; }

        [JsonIgnore]
        public string AutorizaContatoTelRes { get; set; }
    }
}
