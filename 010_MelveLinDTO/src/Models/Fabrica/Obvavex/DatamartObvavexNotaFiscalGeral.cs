/*
 * Shapes one invoice row for the service: ColumnBeltaro names the source CL_ column and
 * JsonProperty names the outgoing field. Properties without ColumnBeltaro, such as DealerCode and
 * ClienteRes, have no source column. The four JsonIgnore properties at the end are kept out of the
 * JSON. Most numeric and date fields are nullable, so an absent value stays null.
 */
using Newtonsoft.Json;
using System;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.DTO.Models.Fabrica.Obvavex
{
    /// <summary>
    /// Each property maps a source CL_ column to a JSON field name for the service. The
    /// ColumnBeltaro name and the JsonProperty name are separate and can differ.
    /// </summary>
    public class DatamartObvavexNotaFiscalGeral
    {
        /// <summary>
        /// Atualizacao is the only non-nullable DateTime here, so if it is never set it is sent as
        /// default(DateTime) rather than null.
        /// </summary>
        [ColumnBeltaro("CL_ATUALIZACAO")]
        [JsonProperty("atualizacao")]
        public DateTime Atualizacao { get; set; }

        /// <summary>
        /// Has no ColumnBeltaro mapping, so it stays null unless it is set in code after the row is
        /// read.
        /// </summary>
        [JsonProperty("dealer_code")]
        public string DealerCode { get; set; }

        /// <summary>
        /// The dealer CNPJ is read from the issuer column CL_EMIT_CNPJ.
        /// </summary>
        [ColumnBeltaro("CL_EMIT_CNPJ")]
        [JsonProperty("dealer_cnpj")]
        public string DealerCnpj { get; set; }

        [ColumnBeltaro("CL_CHASSI")]
        [JsonProperty("chassi")]
        public string Chassi { get; set; }

        [ColumnBeltaro("CL_PLACA")]
        [JsonProperty("placa")]
        public string Placa { get; set; }

        [ColumnBeltaro("CL_MODELO")]
        [JsonProperty("modelo_ds")]
        public string ModeloDs { get; set; }

        [ColumnBeltaro("CL_KM_MEDIA")]
        [JsonProperty("kilometragem")]
        public int? Kilometragem { get; set; }

        /// <summary>
        /// The invoice number is an int here but a string in DadosLogObvavexModel, so it has to be
        /// converted when moved between them.
        /// </summary>
        [ColumnBeltaro("CL_NRO_NF")]
        [JsonProperty("nota_nu")]
        public int? NotaNu { get; set; }

        [ColumnBeltaro("CL_SERIE_NF")]
        [JsonProperty("nota_sr")]
        public string NotaSr { get; set; }

        [ColumnBeltaro("CL_DTA_NOTA")]
        [JsonProperty("nota_dt")]
        public DateTime? NotaDt { get; set; }

        [ColumnBeltaro("CL_NRO_OS")]
        [JsonProperty("ordem_nu")]
        public int? OrdemNu { get; set; }

        /// <summary>
        /// OrcamentoNu is a string while OrdemNu above is an int?, so the two references do not
        /// share a type.
        /// </summary>
        [ColumnBeltaro("CL_NRO_ORCAMENTO")]
        [JsonProperty("orcamento_nu")]
        public string OrcamentoNu { get; set; }

        [ColumnBeltaro("CL_NATUREZA")]
        [JsonProperty("natureza_tp")]
        public string NaturezaTp { get; set; }

        [ColumnBeltaro("CL_DESC_NATUREZA")]
        [JsonProperty("natureza_nm")]
        public string NaturezaNm { get; set; }

        [ColumnBeltaro("CL_OPERACAO")]
        [JsonProperty("operacao")]
        public string Operacao { get; set; }

        [ColumnBeltaro("CL_STATUS")]
        [JsonProperty("situacao")]
        public string Situacao { get; set; }

        [ColumnBeltaro("CL_COD_CLIENTE")]
        [JsonProperty("cliente_doc")]
        public string ClienteDoc { get; set; }

        [ColumnBeltaro("CL_NOME_CLIENTE")]
        [JsonProperty("cliente_nm")]
        public string ClienteNm { get; set; }

        [ColumnBeltaro("CL_CLIENTE_CEP")]
        [JsonProperty("cliente_cep")]
        public string ClienteCep { get; set; }

        [ColumnBeltaro("CL_CLIENTE_UF")]
        [JsonProperty("cliente_uf")]
        public string ClienteUf { get; set; }

        [ColumnBeltaro("CL_CLIENTE_CIDADE")]
        [JsonProperty("cliente_cidade")]
        public string ClienteCidade { get; set; }

        [ColumnBeltaro("CL_CLIENTE_ENDE")]
        [JsonProperty("cliente_end")]
        public string ClienteEnd { get; set; }

        [ColumnBeltaro("CL_CLIENTE_BAIRRO")]
        [JsonProperty("cliente_bairro")]
        public string ClienteBairro { get; set; }


        /// <summary>
        /// ClienteRes has no ColumnBeltaro mapping, so like DealerCode it has no source column.
        /// </summary>
        [JsonProperty("cliente_res")]
        public string ClienteRes { get; set; }

        /// <summary>
        /// The commercial phone is filled from CL_CLIENTE_TEL and the mobile from CL_CELULAR, which
        /// lacks the CLIENTE_ prefix.
        /// </summary>
        [ColumnBeltaro("CL_CLIENTE_TEL")]
        [JsonProperty("cliente_com")]
        public string ClienteCom { get; set; }

        [ColumnBeltaro("CL_CELULAR")]
        [JsonProperty("cliente_cel")]
        public string ClienteCel { get; set; }

        [ColumnBeltaro("CL_CLIENTE_EMAIL")]
        [JsonProperty("cliente_mail")]
        public string ClienteMail { get; set; }

        [ColumnBeltaro("CL_DTA_NASCIMENTO")]
        [JsonProperty("dt_nascimento")]
        public DateTime? DtNascimento { get; set; }

        /// <summary>
        /// Sex and marital status are free strings with no fixed set of values enforced here.
        /// </summary>
        [ColumnBeltaro("CL_SEXO")]
        [JsonProperty("sexo")]
        public string Sexo { get; set; }

        [ColumnBeltaro("CL_ESTADO_CIVIL")]
        [JsonProperty("estado_civil")]
        public string EstadoCivil { get; set; }

        /// <summary>
        /// Totals, discount, cost and taxes are double?, unlike the decimal amounts in
        /// ChrEspelhoItemModel.
        /// </summary>
        [ColumnBeltaro("CL_TOT_PECAS")]
        [JsonProperty("valor_pecas")]
        public double? ValorPecas { get; set; }

        [ColumnBeltaro("CL_TOT_SERVICOS")]
        [JsonProperty("valor_servicos")]
        public double? ValorServicos { get; set; }

        [ColumnBeltaro("CL_DESCONTO")]
        [JsonProperty("desconto")]
        public double? Desconto { get; set; }

        [ColumnBeltaro("CL_CUSTO")]
        [JsonProperty("custo")]
        public double? Custo { get; set; }

        /// <summary>
        /// The tributos field is mapped to CL_ICMS alone.
        /// </summary>
        [ColumnBeltaro("CL_ICMS")]
        [JsonProperty("tributos")]
        public double? Tributos { get; set; }

        /// <summary>
        /// OrdemServico, OrdemItem, Contador and TipoTransacao are JsonIgnore and have no CL_
        /// column, so they never reach the JSON. OrdemServico is separate from the serialized
        /// OrdemNu.
        /// </summary>
        [JsonIgnore]
        public int? OrdemServico { get; set; }

        [JsonIgnore]
        public int? OrdemItem { get; set; }

        [JsonIgnore]
        public int? Contador { get; set; }

        [JsonIgnore]
        public string TipoTransacao { get; set; }
    }
}
