/*
 * Newtonsoft.Json models for a nota fiscal payload. Ck7001 carries the header fields, one Ck7002
 * customer block, a Ck7003 list of part lines and a Ck7004 list of service lines. Keys are fixed
 * by JsonProperty, and JsonIgnore fields never come from or go to JSON. The Required marks come
 * from System.ComponentModel.DataAnnotations, so Newtonsoft ignores them while deserializing; they
 * take effect only when data-annotation validation runs on the object.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.VW
{
    public class Ck7001
    {
        /// <summary>
        /// Under data-annotation validation, an empty string fails Required just as null does,
        /// because AllowEmptyStrings defaults to false.
        /// </summary>
        [JsonProperty("numero_do_dn"), Required]
        public string NumeroDn { get; set; }

        [JsonProperty("numero_da_nota_fiscal")]
        public string NroNotaFiscal { get; set; }

        [JsonProperty("serie_da_nota_fiscal")]
        public string SerieNotaFiscal { get; set; }

        [JsonProperty("data_e_hora_da_emissao_da_nota_fiscal")]
        public string DataEmissaoNotaFiscal { get; set; }

        /// <summary>
        /// Ordem de serviço que é criada na concessionária
        /// </summary>
        [JsonProperty("numero_da_os")]
        public string NumeroOrdemServico { get; set; }

        [JsonProperty("data_e_hora_da_abertura_da_os")]
        public string DtAberturaOrdemServico { get; set; }

        [JsonProperty("data_e_hora_do_fechamento_da_os")]
        public string DtFechamentoOrdemServico { get; set; }
        [JsonProperty("fonte_pagadora")]
        public string FontePagadora { get; set; }

        /// <summary>
        /// Both totals are nullable decimals. An absent key or a JSON null gives null, which is
        /// distinct from a zero total.
        /// </summary>
        [JsonProperty("valor_total_liquido_das_pecas_na_nota_fiscal")]
        public decimal? TotalPecasNotaFiscal { get; set; }
        [JsonProperty("valor_total_liquido_da_mao_de_obra_na_nota_fiscal")]
        public decimal? TotalMaoObraNotaFiscal { get; set; }


        [JsonIgnore]
        public string TipoTransacao { get; set; }

        /// <summary>
        /// Contador and CodContato are non-nullable JsonIgnore ints, so after deserialization they
        /// read 0, not null, until code sets them.
        /// </summary>
        [JsonIgnore]
        public int Contador { get; set; }

        [JsonIgnore]
        public int CodContato { get; set; }

        [JsonProperty("nome_do_cliente"), Required]
        public string NomeCliente { get; set; }

        /// <summary>
        /// endereco concantenado
        /// </summary>
        [JsonProperty("endereco"), Required]
        public string Endereco { get; set; }

        /// <summary>
        /// This is a single nested object, null when the ck7002 key is missing. Its own Required
        /// fields are checked only if validation reaches into this nested object.
        /// </summary>
        [JsonProperty("ck7002")]
        public Ck7002 Ck7002 { get; set; }

        /// <summary>
        /// The property shares the name Ck7003 with its element type. Unlike Ck6011, this model has
        /// no separate vehicle block.
        /// </summary>
        [JsonProperty("ck7003")]
        public List<Ck7003> Ck7003 { get; set; }

        [JsonProperty("ck7004")]
        public List<Ck7004> ListaCk7004 { get; set; }
    }

    public class Ck7002
    {
        /// <summary>
        /// Campo deve ser preenchido com P caso o cpf for informado, e caso seja D  o numero do CNPJ deve ser informado, caso não tenha o indentificador do cliente deve ser preenchido com P e informado o CPF
        /// </summary>
        [JsonProperty("indicador"), Required]
        public string Indicador { get; set; }


        /// <summary>
        /// Caso o cliente tenha o CPF deve ser informado no campo de cpf / cnpj, caso contrario deve ser informado o CNPJ da concessionaria*
        /// </summary>
        [JsonProperty("cpf_cnpj"), Required]
        public string CpfCnpj { get; set; }

        [JsonProperty("numero")]
        public string Numero { get; set; }

        [JsonProperty("complemento")]
        public string Complemento { get; set; }

        [JsonProperty("endereco")]
        public string Endereco { get; set; }

        [JsonProperty("bairro")]
        public string Bairro { get; set; }

        [JsonProperty("cidade")]
        public string Municipio { get; set; }

        [JsonProperty("uf")]
        public string UF { get; set; }

        [JsonProperty("cep")]
        public string Cep { get; set; }
        
        /// <summary>
        /// The contact and Autoriza fields below are JsonIgnore'd, so the telefones and emails
        /// lists at the end are the only contact data carried in JSON.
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
        public string AutorizaPesquisaTelCom { get; set; }

        [JsonIgnore]
        public string AutorizaContatoTelCom { get; set; }


        [JsonIgnore]
        public string TelefoneResidencial { get; set; }

        [JsonIgnore]
        public string AutorizaPesquisaTelRes { get; set; }

        [JsonIgnore]
        public string AutorizaContatoTelRes { get; set; }

        [JsonProperty("telefones")]
        public List<TeltaRaTelefoneModel> ListaTelefones { get; set; }

        [JsonProperty("emails")]
        public List<TeltaRaEmailModel> ListaEmail { get; set; }

    }

    public class Ck7003
    {
        [JsonProperty("codigo_da_peca")]
        public string NumeroPeca { get; set; }

        [JsonProperty("descricao_da_peca")]
        public string DescricaoPeca { get; set; }

        [JsonProperty("quantidade_da_peca")]
        public decimal? QuantidadePeca { get; set; }

        [JsonProperty("valor_total_liquido_da_peca")]
        public decimal? ValorTotalLiquidoPeca { get; set; }

        /// <summary>
        /// As in Ck6021, the JsonIgnore string is internal only, and the codigo_promocional list is
        /// the serialized form.
        /// </summary>
        [JsonIgnore]
        public string CodPromocional { get; set; }

        [JsonProperty("codigo_promocional")]
        public List<string> CodigoPromocional { get; set; }

        [JsonIgnore]
        public decimal? VlrAcumuladoPecas { get; set; }
    }

    public class Ck7004
    {
        /// <summary>
        /// Unlike Ck6031, there is no tipo_de_servico key here, so a line carries only cos, the
        /// description, hora_vendida and the valor key.
        /// </summary>
        [JsonProperty("cos")]
        public string Cos { get; set; }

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
}
