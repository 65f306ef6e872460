/*
 * Plain data holders for datamart records, mostly pairing Newtonsoft JsonProperty snake_case keys
 * with C# auto-properties, several also tagged with a ColumnBeltaro column name so one property
 * carries both a source column label and the JSON key it is written under. Six classes, covering
 * vehicle sale, parts stock, vehicle stock, budget header, budget part and budget service rows,
 * share the atualizacao, dealer_code and dealer_cnpj keys. The remaining classes carry no
 * JsonProperty keys. No class holds logic beyond auto-properties, one empty constructor and
 * default values, so shape and types are the whole contract.
 */
using System;
using MelveLin.Utils.CNPComponentes;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.Obvavex;

/// <summary>
/// Pairs the Empresa and Revenda integers under DataAnnotations Required; the explicit
/// parameterless constructor adds nothing to what the compiler would supply, and both values start
/// at 0.
/// </summary>
public class OSDadosModel
{
    [Required]
    public int Empresa { get; set; }
    
    [Required]
    public int Revenda { get; set; }
    
    public OSDadosModel()
    {
    }
}

/// <summary>
/// Groups an Endpoint, the ArquivoJson text and a Token as plain strings with no JSON keys or
/// column names attached.
/// </summary>
public class DatamartDadosTransmissao
{
    public string Endpoint { get; set; }
    public string ArquivoJson { get; set; }
    public string Token { get; set; }
}

/// <summary>
/// One vehicle-sale row, where every date, atualizacao included, is a string, so the value passes
/// through in whatever format it was set, unlike the DateTime fields of the stock and budget models
/// below.
/// </summary>
public class DatamartVendaVeiculo
{
    /// <summary>
    /// Atualizacao has no ColumnBeltaro name, unlike every field down to DesconTo except the six
    /// used-vehicle and payment fields further on.
    /// </summary>
    [JsonProperty("atualizacao")]
    public string Atualizacao { get; set; }

    [ColumnBeltaro("CL_NUMERO_DN")]
    [JsonProperty("dealer_code")]
    public string DealerCode { get; set; }

    [JsonProperty("dealer_cnpj")]
    [ColumnBeltaro("CL_EMIT_CNPJ")]
    public string DealerCnpj { get; set; }
    
    [JsonProperty("chassi")]
    [ColumnBeltaro("CL_CHASSI")]
    public string Chassi { get; set; }
    
    [JsonProperty("motor_nu")]
    [ColumnBeltaro("CL_MOTOR")]
    public string MotorNu { get; set; }
    
    [JsonProperty("placa")]
    [ColumnBeltaro("CL_PLACA")]
    public string Placa { get; set; }
    
    [JsonProperty("modelo_ds")]
    [ColumnBeltaro("CL_VEICULO_MARCA")]
    public string ModeloDs { get; set; }
    
    [JsonProperty("modelo_cor")]
    [ColumnBeltaro("CL_VEICULO_COR")]
    public string ModeloCor { get; set; }
    
    /// <summary>
    /// Kilometragem is an int here, while OrcamentoCapaModel uses a long for the same kilometragem
    /// key.
    /// </summary>
    [JsonProperty("kilometragem")]
    [ColumnBeltaro("CL_KM")]
    public int Kilometragem { get; set; }
    
    [JsonProperty("ano_modelo")]
    [ColumnBeltaro("CL_ANO_MODELO")]
    public string AnoModelo { get; set; }
    
    [JsonProperty("dt_producao")]
    [ColumnBeltaro("CL_DT_PRODUCAO")]
    public string DtProducao { get; set; }
    
    [JsonProperty("dt_venda")]
    [ColumnBeltaro("CL_DTA_VENDA")]
    public string DtVenda { get; set; }
    
    [JsonProperty("dt_revisao_entrega")]
    [ColumnBeltaro("CL_DTA_REVISAO_ENTREGA")]
    public string DtRevisaoEntrega { get; set; }
    
    [JsonProperty("dt_faturamento")]
    [ColumnBeltaro("CL_DTA_DOCUMENTO")]
    public string DtFaturamento { get; set; }
    
    [JsonProperty("dt_emplacamento")]
    [ColumnBeltaro("CL_DTA_EMPLACADO")]
    public string DtEmplacamento { get; set; }
    
    [JsonProperty("dt_entrega")]
    [ColumnBeltaro("CL_DTA_ENTREGA")]
    public string DtEntrega { get; set; }
    
    [JsonProperty("dt_cancelamento")]
    [ColumnBeltaro("CL_DTA_CANCELAMENTO_NOTA")]
    public string DtCancelamento { get; set; }
    
    /// <summary>
    /// nf_nu is a non-nullable int, so an unset invoice number stays 0 rather than null, unlike the
    /// int? nota_nu of the nota fiscal models.
    /// </summary>
    [JsonProperty("nf_nu")]
    [ColumnBeltaro("CL_NFE_NUMERO")]
    public int NfNu { get; set; }
    
    [JsonProperty("natureza_tp")]
    [ColumnBeltaro("CL_CFOP")]
    public string NaturezaTp { get; set; }

    [JsonProperty("natureza_nm")]
    [ColumnBeltaro("CL_DESC_CFOP")]
    public string NaturezaNm { get; set; }

    [JsonProperty("situacao")]
    [ColumnBeltaro("CL_NFE_STATUS")]
    public string Situacao { get; set; }
    
    [JsonProperty("cliente_doc")]
    [ColumnBeltaro("CL_COD_CLIENTE")]
    public string ClienteDoc { get; set; }
    
    [JsonProperty("cliente_nm")]
    [ColumnBeltaro("CL_CLIENTE_NOME")]
    public string ClienteNm { get; set; }
    
    [JsonProperty("cliente_cep")]
    [ColumnBeltaro("CL_CEP_ENTREGA")]
    public string ClienteCep { get; set; }
    
    [JsonProperty("cliente_uf")]
    [ColumnBeltaro("CL_UF_ENTREGA")]
    public string ClienteUf { get; set; }
    
    [JsonProperty("cliente_cidade")]
    [ColumnBeltaro("CL_MUNICIPIO_ENTREGA")]
    public string ClienteCidade { get; set; }
    
    [JsonProperty("cliente_end")]
    [ColumnBeltaro("CL_LOGRADOURO_ENTREGA")]
    public string ClienteEnd { get; set; }
    
    [JsonProperty("cliente_bairro")]
    [ColumnBeltaro("CL_BAIRRO_ENTREGA")]
    public string ClienteBairro { get; set; }
    
    [JsonProperty("cliente_res")]
    [ColumnBeltaro("CL_TELEFONE")]
    public string ClienteRes { get; set; }
    
    [JsonProperty("cliente_com")]
    [ColumnBeltaro("CL_TELEFONE_1")]
    public string ClienteCom { get; set; }
    
    [JsonProperty("cliente_cel")]
    [ColumnBeltaro("CL_CELULAR")]
    public string ClienteCel { get; set; }
    
    [JsonProperty("cliente_mail")]
    [ColumnBeltaro("CL_E_MAIL_CASA")]
    public string ClienteMail { get; set; }

    [JsonProperty("dt_nascimento")]
    [ColumnBeltaro("CL_DTA_NASCIMENTO")]
    public string DtNascimento { get; set; }
    
    [JsonProperty("sexo")]
    [ColumnBeltaro("CL_SEXO")]
    public string Sexo { get; set; }
    
    [JsonProperty("estado_civil")]
    [ColumnBeltaro("CL_ESTADO_CIVIL")]
    public string EstadoCivil { get; set; }
    
    [JsonProperty("vendedor_doc")]
    [ColumnBeltaro("CL_COD_VENDEDOR")]
    public string VendedorDoc { get; set; }
    
    [JsonProperty("vendedor_nm")]
    [ColumnBeltaro("CL_VENDEDOR_NOME")]
    public string VendedorNm { get; set; }

    [JsonProperty("test_drive")]
    [ColumnBeltaro("CL_TESTEDRIVE_FEITO")]
    public string TestDrive { get; set; }
    
    /// <summary>
    /// Monetary values in this class are double, while OrcamentoCapaModel and OrcamentoServicoModel
    /// hold their prices and totals as decimal.
    /// </summary>
    [JsonProperty("vl_venda")]
    [ColumnBeltaro("CL_TOT_NOTA_FISCAL")]
    public double VlVenda { get; set; }
    
    [JsonProperty("desconto")]
    [ColumnBeltaro("CL_VAL_DESCONTO")]
    public double Desconto { get; set; }
    
    /// <summary>
    /// The six fields from usado_ds to parcelas carry no ColumnBeltaro name; pagamentosProposta
    /// carries column names for values of the same kinds.
    /// </summary>
    [JsonProperty("usado_ds")]
    public string UsadoDs { get; set; }
    
    /// <summary>
    /// usado_ano is a string here while pagamentosProposta.UsadoAnoModelo is a double, so moving a
    /// year between the two classes needs a conversion in one direction or the other.
    /// </summary>
    [JsonProperty("usado_ano")]
    public string UsadoAno { get; set; }
    
    [JsonProperty("vl_usado")]
    public double VlUsado { get; set; }
    
    [JsonProperty("vl_entrada")]
    public double VlEntrada { get; set; }
    
    [JsonProperty("financiamento")]
    public double Financiamento { get; set; }
    
    [JsonProperty("parcelas")]
    public int Parcelas { get; set; }
    
    [JsonProperty("acessorios")]
    [ColumnBeltaro("CL_NFE_ACESSORIOS_VAL")]
    public double Acessorios { get; set; }
    
    [JsonProperty("seguro")]
    [ColumnBeltaro("CL_VAL_SEGURO")]
    public double Seguro { get; set; }
    
    [JsonProperty("custo")]
    [ColumnBeltaro("CL_VAL_CUSTO_CONTABIL")]
    public double Custo { get; set; }

    /// <summary>
    /// tributos is tagged CL_PROD_QUANTIA_TRIB here, whereas both nota fiscal models tag their
    /// tributos with CL_ICMS.
    /// </summary>
    [JsonProperty("tributos")]
    [ColumnBeltaro("CL_PROD_QUANTIA_TRIB")]
    public double Tributos { get; set; }
}

/// <summary>
/// Used-vehicle and payment values tagged only with ColumnBeltaro names and no JsonProperty keys;
/// the year is a double and the instalment count an int.
/// </summary>
public class pagamentosProposta
{
    [ColumnBeltaro("CL_VEI_USADO_ANO")]
    public double UsadoAnoModelo { get; set; }

    [ColumnBeltaro("CL_VEI_USADO_VAL")]
    public double VlUsado { get; set; }

    [ColumnBeltaro("CL_VAL_ENTRADA")]
    public double VlEntrada { get; set; }

    /// <summary>
    /// VlFinanciamento is tagged CL_VAL_PAGAMENTO, so the column label does not follow the property
    /// name the way the other fields here do.
    /// </summary>
    [ColumnBeltaro("CL_VAL_PAGAMENTO")]
    public double VlFinanciamento { get; set; }

    [ColumnBeltaro("CL_QTD_PARCELAS")]
    public int QtdParcelas { get; set; }

    [ColumnBeltaro("CL_VEI_USADO")]
    public string UsadoDesc { get; set; } = "";
}

/// <summary>
/// One parts-stock row with JSON keys only; Atualizacao is a DateTime, so when never set it holds
/// DateTime.MinValue rather than null.
/// </summary>
public class EstoquePecasModel
{
    [JsonProperty("atualizacao")]
    public DateTime Atualizacao { get; set; }
    
    [JsonProperty("dealer_code")]
    public string NumeroDN { get; set; }

    [JsonProperty("dealer_cnpj")]
    public string CNPJ { get; set; }

    [JsonProperty("produto_id")]
    public string ProdutoId { get; set; }

    [JsonProperty("produto_nm")]
    public string ProdutoNm { get; set; }

    /// <summary>
    /// Newtonsoft writes a char as a one-character JSON string; an unset curve is the '\0'
    /// character.
    /// </summary>
    [JsonProperty("curva_abcd")]
    public char CurvaVendas { get; set; }
    
    /// <summary>
    /// The explicit 0 defaults on quantity, unit cost and sale value equal the implicit double
    /// default, so a new row reports zero until set.
    /// </summary>
    [JsonProperty("quantidade")]
    public double Quantidade { get; set; } = 0;
    
    [JsonProperty("custo_unitario")]
    public double CustoContabil { get; set; } = 0;
    
    [JsonProperty("valor_venda")]
    public double ValorVenda { get; set; } = 0;
}

/// <summary>
/// One vehicle-stock row; the three dates from dt_producao on are Nullable&lt;DateTime&gt; and can
/// stay null when unknown, while Atualizacao always holds some DateTime.
/// </summary>
public class EstoqueVeiculoModel
{
    [JsonProperty("atualizacao")]
    public DateTime Atualizacao { get; set; }
    
    [JsonProperty("dealer_code")]
    public string NumeroDN { get; set; }

    [JsonProperty("dealer_cnpj")]
    public string CNPJ { get; set; }

    [JsonProperty("chassi")]
    public string Chassi { get; set; }
    
    [JsonProperty("motor_nu")]
    public string NroMotor { get; set; }
    
    [JsonProperty("placa")]
    public string Placa { get; set; }
    
    [JsonProperty("modelo_ds")]
    public string DescModelo { get; set; }

    [JsonProperty("modelo_cor")]
    public string ModeloCor { get; set; }
    
    [JsonProperty("kilometragem")]
    public int Kilometragem { get; set; } = 0;
    
    [JsonProperty("ano_modelo")]
    public string AnoModelo { get; set; }
    
    /// <summary>
    /// NfEntrada defaults to 0, so an unknown entry invoice is indistinguishable from invoice
    /// number 0.
    /// </summary>
    [JsonProperty("nf_entrada")]
    public int NfEntrada { get; set; } = 0;
    
    [JsonProperty("dt_producao")]
    public Nullable<DateTime> DtProducao { get; set; }
    
    [JsonProperty("dt_compra")]
    public Nullable<DateTime> DtCompra { get; set; }
    
    [JsonProperty("dt_entrada")]
    public Nullable<DateTime> DtEntrada { get; set; }
}

/// <summary>
/// Not serialized for the datamart; the invoice number is a string here but int? in
/// ProcessoObvavexModelNotaFiscal.
/// </summary>
public class LogProcessoObvavexModel
{
    /// <summary>
    /// Only the order number, Contato and CampoInt can hold null among the numbers; the strings
    /// hold null until set.
    /// </summary>
    public int? NumeroOrdemServico { get; set; }
    public string NumeroNotaFiscal { get; set; }
    public string SerieNotaFiscal { get; set; }
    public string Chassi { get; set; }
    public int? Contato { get; set; }
    public int? CampoInt { get; set; }
    public string CampoString { get; set; }
    /// <summary>
    /// CargaInicial is a char, so an unset flag is '\0' rather than null.
    /// </summary>
    public char CargaInicial { get; set; }
}

/// <summary>
/// Budget header row; parts and services totals are decimal and kilometragem is a long, wider than
/// the int used by the sale and stock models.
/// </summary>
public class OrcamentoCapaModel
{
    [JsonProperty("atualizacao")]
    public DateTime Atualizacao { get; set; }
    
    [JsonProperty("dealer_code")]
    public string NumeroDn { get; set; }

    [JsonProperty("dealer_cnpj")]
    public string Cnpj { get; set; }

    [JsonProperty("chassi")]
    public string Chassi { get; set; }

    [JsonProperty("placa")]
    public string Placa { get; set; }

    [JsonProperty("modelo_ds")]
    public string Modelo { get; set; }

    [JsonProperty("kilometragem")]
    public long Kilometragem { get; set; }
    
    [JsonProperty("orcamento_nu")]
    public int NroOrcamento { get; set; }

    [JsonProperty("orcamento_dt")]
    public DateTime OrcamentoDt { get; set; }

    [JsonProperty("situacao")]
    public string Situacao { get; set; }

    /// <summary>
    /// ordem_nu is a string here, while the nota fiscal models and ProcessoObvavexModelNotaFiscal
    /// keep OrdemServico as int?.
    /// </summary>
    [JsonProperty("ordem_nu")]
    public string NroOrdemServico { get; set; }

    [JsonProperty("ordem_tp")]
    public string TipoOs { get; set; }

    [JsonProperty("ordem_nm")]
    public string DescricaoOs { get; set; }

    [JsonProperty("cliente_doc")]
    public string ProprietarioDoc { get; set; }
    [JsonProperty("cliente_nm")]
    public string ProprietarioNome { get; set; }

    [JsonProperty("cliente_tp")]
    public string TipoCliente { get; set; }

    [JsonProperty("cliente_cep")]
    public string ProprietarioCep { get; set; }

    [JsonProperty("cliente_uf")]
    public string ProprietarioUf { get; set; }

    [JsonProperty("cliente_cidade")]
    public string ProprietarioCidade { get; set; }

    [JsonProperty("cliente_end")]
    public string ProprietarioEndereco { get; set; }

    [JsonProperty("cliente_bairro")]
    public string ProprietarioBairro { get; set; }

    [JsonProperty("cliente_res")]
    public string TelFixo { get; set; }

    [JsonProperty("cliente_com")]
    public string TelComercial { get; set; }

    [JsonProperty("cliente_cel")]
    public string TelCelular { get; set; }

    [JsonProperty("cliente_mail")]
    public string Email { get; set; }

    [JsonProperty("valor_pecas")]
    public decimal VlrPecas { get; set; }

    [JsonProperty("valor_servicos")]
    public decimal VlrServicos { get; set; }
}

/// <summary>
/// Budget part line sharing the chassi and orcamento_nu keys with OrcamentoCapaModel; its amounts
/// are doubles while the header totals are decimal.
/// </summary>
public class OrcamentoPecasModel
{
    [JsonProperty("atualizacao")]
    public DateTime Atualizacao { get; set; }
    
    [JsonProperty("dealer_code")]
    public string NumeroDN { get; set; }

    [JsonProperty("dealer_cnpj")]
    public string Cnpj { get; set; }

    [JsonProperty("chassi")]
    public string Chassi { get; set; }

    [JsonProperty("orcamento_nu")]
    public int NroOrcamento { get; set; }

    [JsonProperty("produto_id")]
    public string ProdutoId { get; set; }

    [JsonProperty("produto_nm")]
    public string NomeProduto { get; set; }

    [JsonProperty("situacao")]
    public string Situacao { get; set; }

    [JsonProperty("quantidade")]
    public double Quantidade { get; set; }

    [JsonProperty("unitario")]
    public double Unitario { get; set; }

    [JsonProperty("desconto")]
    public double Desconto { get; set; }
}

/// <summary>
/// Budget service line; orcamento_nu is a string here but an int in OrcamentoCapaModel and
/// OrcamentoPecasModel, so the same budget number is written as a JSON string in this model and as
/// a JSON number in the other two.
/// </summary>
public class OrcamentoServicoModel
{
    [JsonProperty("atualizacao")]
    public DateTime Atualizacao { get; set; }
    
    [JsonProperty("dealer_code")]
    public string NumeroDN { get; set; }

    [JsonProperty("dealer_cnpj")]
    public string CNPJ { get; set; }

    [JsonProperty("chassi")]
    public string Chassi { get; set; }
    
    [JsonProperty("orcamento_nu")]
    public string NroOrcamento { get; set; }
    
    [JsonProperty("servico_id")]
    public string ServicoId { get; set; }
    
    [JsonProperty("servico_nm")]
    public string DescServico { get; set; }
    
    [JsonProperty("situacao")]
    public string Situacao { get; set; }
    
    /// <summary>
    /// TMO and ValorUnitario are decimal but Desconto is a double, so C# arithmetic mixing them
    /// needs an explicit cast, as decimal and double do not convert implicitly.
    /// </summary>
    [JsonProperty("tmo")]
    public decimal TMO { get; set; }
    
    [JsonProperty("valor_padrao")]
    public decimal ValorUnitario { get; set; }
    
    [JsonProperty("desconto")]
    public double Desconto { get; set; }
}
