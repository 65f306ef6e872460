/*
 * Models the exchanges with TPay: a token reply, the pieces of a checkout request (items, buyer,
 * address, installments, credit, seller), the checkout reply in raw and program form, and the
 * payment query reply with its transactions, card BIN data and errors. Classes with JsonProperty
 * attributes map Portuguese properties onto the camelCase or snake_case JSON names through
 * Newtonsoft.Json, while classes without them use the wire names as property names. The buyer
 * model computes cellPhone, phone, birthday and createdAt from setter-only inputs.
 */
namespace MelveLin.DTO.Models.Pecas;

/// <summary>
/// Single error entry of a checkout reply, shared by the Erros lists of both checkout models.
/// </summary>
public class TPayErroCheckoutModel
{
    [Newtonsoft.Json.JsonProperty(PropertyName = "message")]
    public string Mensagem { get; set; } = null!;
    [Newtonsoft.Json.JsonProperty(PropertyName = "returnCode")]
    public string? CodigoDeRetorno { get; set; }
}

/// <summary>
/// Checkout result in the program's own shape; unlike the internal model it types DataRequisicao as
/// DateTime and adds IdOrdemMercante.
/// </summary>
public class TPayRetornoCheckoutModel
{
    public string? UrlAcesso { get; set; }
    public string? DataValidade { get; set; }
    public string? IdOrdemMercante { get; set; }
    public DateTime DataRequisicao { get; set; }
    public string? IdRequisicao { get; set; }
    public string? CodigoRetorno { get; set; }
    public List<TPayErroCheckoutModel>? Erros { get; set; }

}

/// <summary>
/// Checkout reply as it arrives, with each field mapped to its JSON name and the dates kept as raw
/// strings.
/// </summary>
public class TPayRetornoCheckoutInternalModel
{
    [Newtonsoft.Json.JsonProperty(PropertyName = "requestId")]
    public string IdRequisicao { get; set; } = null!;
    [Newtonsoft.Json.JsonProperty(PropertyName = "returnCode")]
    public string? CodigoRetorno { get; set; }
    [Newtonsoft.Json.JsonProperty(PropertyName = "accessUrl")]
    public string? UrlAccesso { get; set; }
    [Newtonsoft.Json.JsonProperty(PropertyName = "requestDate")]
    public string? DataRequisicao { get; set; }
    [Newtonsoft.Json.JsonProperty(PropertyName = "expiryDate")]
    public string? DataValidade { get; set; }
    [Newtonsoft.Json.JsonProperty(PropertyName = "errors")]
    public List<TPayErroCheckoutModel>? Erros { get; set; } = null!;
}

/// <summary>
/// Connection settings: user, password and the authorization, send and search URLs, with no JSON
/// mapping.
/// </summary>
public class TPayDadosConexaoModel
{
    public string Usuario { get; set; } = null!;
    public string Senha { get; set; } = null!;
    public string UrlAutorizacao { get; set; } = null!;
    public string UrlEnvio { get; set; } = null!;
    public string UrlBusca { get; set; } = null!;
}

/// <summary>
/// Token reply; the attributes map its snake_case fields onto these properties.
/// </summary>
public class TPayTokenModel
{
    [Newtonsoft.Json.JsonProperty(PropertyName = "access_token")]
    public string? TokenAcesso { get; set; }
    [Newtonsoft.Json.JsonProperty(PropertyName = "token_type")]
    public string? TipoDeToken { get; set; }
    [Newtonsoft.Json.JsonProperty(PropertyName = "expires_in")]
    public int ExpiraEm { get; set; }
    [Newtonsoft.Json.JsonProperty(PropertyName = "scope")]
    public string? Escopo { get; set; }
    [Newtonsoft.Json.JsonProperty(PropertyName = "jti")]
    public string? Jti { get; set; }
}

/// <summary>
/// One order line in the checkout request; the lowercase names are the wire names themselves, and
/// the MaxLength limits take effect only where the model is validated.
/// </summary>
public class TPayItensDoPedidoModel
{
    [System.ComponentModel.DataAnnotations.MaxLength(100)]
    public string code { get; set; } = null!;
    [System.ComponentModel.DataAnnotations.MaxLength(100)]
    public string description { get; set; } = null!;
    public decimal quantity { get; set; }
    public decimal unitAmount { get; set; }
    public decimal subTotal { get; set; }
    public decimal? discontAmount { get; set; }
    [System.ComponentModel.DataAnnotations.MaxLength(4)]
    public string? category { get; set; }
    [System.ComponentModel.DataAnnotations.MaxLength(100)]
    public string sku { get; set; } = null!;
    [System.ComponentModel.DataAnnotations.MaxLength(10)]
    public string createdAt { get; set; } = null!;
}

public class TPayDadosCompradorModel
{
    [System.ComponentModel.DataAnnotations.MaxLength(100)]
    public string name { get; set; } = null!;
    [System.ComponentModel.DataAnnotations.MaxLength(14)]
    public string cpfCnpj { get; set; } = null!;
    [System.ComponentModel.DataAnnotations.MaxLength(100)]
    public string email { get; set; } = null!;
    /// <summary>
    /// DddCelular and NumeroCelular have private getters: they are inputs that only cellPhone
    /// reads.
    /// </summary>
    public string? DddCelular { private get; set; }
    public string? NumeroCelular { private get; set; }
    [System.ComponentModel.DataAnnotations.MaxLength(20)]
    public string cellPhone
    {
        get
        {
            if (string.IsNullOrEmpty(DddCelular) || string.IsNullOrEmpty(NumeroCelular))
            {
                return null!;
            }
            else
            {
                return $"{DddCelular}-{NumeroCelular}";
            }
        }
    }
    public string? DddTelefone { private get; set; }
    public string? NumeroTelefone { private get; set; }
    [System.ComponentModel.DataAnnotations.MaxLength(20)]
    public string phone
    {
        get
        {
            if (string.IsNullOrEmpty(DddTelefone) || string.IsNullOrEmpty(NumeroTelefone))
            {
                return null!;
            }
            else
            {
                return $"{DddTelefone}-{NumeroTelefone}";
            }
        }
    }
    [System.ComponentModel.DataAnnotations.MaxLength(100)]
    public string? idCustomer { get; set; }
    /// <summary>
    /// Null leaves birthday null; a set value formats as yyyy-MM-dd, always ten chars, which fits
    /// MaxLength(10).
    /// </summary>
    public DateTime? ReferenciaDataNascimento { private get; set; }
    [System.ComponentModel.DataAnnotations.MaxLength(10)]
    public string? birthday
    {
        get
        {
            if (ReferenciaDataNascimento == null)
            {
                return null;
            }
            else
            {
                return ReferenciaDataNascimento.Value.ToString("yyyy-MM-dd");
            }
        }
    }
    [System.ComponentModel.DataAnnotations.MaxLength(100)]
    public string? document { get; set; }

    /// <summary>
    /// Defaults to DateTime.MinValue, which createdAt then formats unless a creation date is set.
    /// </summary>
    public DateTime ReferenciaDataCriacao { private get; set; } = new DateTime();

    [System.ComponentModel.DataAnnotations.MaxLength(10)]
    public string createdAt => ReferenciaDataCriacao.ToString("yyyy-MM-dd");
    public bool? isVip { get; set; }
}

/// <summary>
/// Buyer address for the checkout; MaxLength caps country at 2 chars and zipCode at 9.
/// </summary>
public class TPayEnderecoCompradorModel
{
    public string? type { get; set; }
    [System.ComponentModel.DataAnnotations.MaxLength(9)]
    public string? zipCode { get; set; }
    [System.ComponentModel.DataAnnotations.MaxLength(150)]
    public string? address { get; set; }
    [System.ComponentModel.DataAnnotations.MaxLength(20)]
    public string? complement { get; set; }
    [System.ComponentModel.DataAnnotations.MaxLength(2)]
    public string? country { get; set; }
    [System.ComponentModel.DataAnnotations.MaxLength(100)]
    public string? city { get; set; }
    [System.ComponentModel.DataAnnotations.MaxLength(100)]
    public string? state { get; set; }
}

/// <summary>
/// One installment option: its number, amount and whether interest applies; TPayCreditoModel lists
/// these.
/// </summary>
public class TPayParcelasModel
{
    public int installment { get; set; }
    public decimal amount { get; set; }
    public bool withInterest { get; set; }
}

/// <summary>
/// Credit settings for the checkout: accepted brands and installment options, both null when unset.
/// </summary>
public class TPayCreditoModel
{
    public List<string>? acceptedBrand { get; set; }
    public List<TPayParcelasModel>? installments { get; set; }

}

/// <summary>
/// Seller identity whose createdAt is a plain settable string, unlike the buyer's computed one.
/// </summary>
public class TPayVendedorModel
{
    public string? idSeller { get; set; }
    public string? name { get; set; }
    public string? createdAt { get; set; }
}


/// <summary>
/// Payment query reply mapped from its JSON names; nested lists hold transactions, terminals and
/// errors, and the bin object becomes DadosCartao.
/// </summary>
public class TPayConsultaPagamentoModel
{
    [Newtonsoft.Json.JsonProperty(PropertyName = "requestId")]
    public string IdRequisicao { get; set; } = null!;
    [Newtonsoft.Json.JsonProperty(PropertyName = "merchantOrderId")]
    public string IdOrdemMercante { get; set; } = null!;
    [Newtonsoft.Json.JsonProperty(PropertyName = "pan")]
    public string? NumeroCartao { get; set; }
    /// <summary>
    /// amount arrives as an integer and stays nullable, so a missing value is null rather than 0.
    /// </summary>
    [Newtonsoft.Json.JsonProperty(PropertyName = "amount")]
    public int? ValorTotal { get; set; }
    [Newtonsoft.Json.JsonProperty(PropertyName = "installments")]
    public int? NumeroDeParcelas { get; set; }
    [Newtonsoft.Json.JsonProperty(PropertyName = "status")]
    public string? StatusDoPedido { get; set; }
    [Newtonsoft.Json.JsonProperty(PropertyName = "lastTransactionStatus")]
    public string? StatusDaTransacao { get; set; }
    [Newtonsoft.Json.JsonProperty(PropertyName = "currency")]
    public string? Moeda { get; set; }
    [Newtonsoft.Json.JsonProperty(PropertyName = "cnpjSubmerchant")]
    public string? CnpjDoSubmercante { get; set; }
    [Newtonsoft.Json.JsonProperty(PropertyName = "transactions")]
    public List<TPayConsultaTransacaoModel>? Transacoes { get; set; }
    [Newtonsoft.Json.JsonProperty(PropertyName = "bin")]
    public TPayConsultaBinModel? DadosCartao { get; set; }
    [Newtonsoft.Json.JsonProperty(PropertyName = "terminals")]
    public List<string>? Terminais { get; set; }
    [Newtonsoft.Json.JsonProperty(PropertyName = "errors")]
    public List<TPayConsultaErrosModel>? Erros { get; set; }
}

/// <summary>
/// One transaction in the query reply; each field is nullable, so absent JSON keys leave null.
/// </summary>
public class TPayConsultaTransacaoModel
{
    [Newtonsoft.Json.JsonProperty(PropertyName = "type")]
    public string? TipoTransacao { get; set; }
    [Newtonsoft.Json.JsonProperty(PropertyName = "status")]
    public string? StatusDaTransacao { get; set; }
    [Newtonsoft.Json.JsonProperty(PropertyName = "createdAt")]
    public string? DataCriacao { get; set; }
    [Newtonsoft.Json.JsonProperty(PropertyName = "score")]
    public double? Escore { get; set; }
    [Newtonsoft.Json.JsonProperty(PropertyName = "recommendation")]
    public string? Recomendacao { get; set; }
    [Newtonsoft.Json.JsonProperty(PropertyName = "supplierName")]
    public string? NomeDoFornecedor { get; set; }
    [Newtonsoft.Json.JsonProperty(PropertyName = "amount")]
    public int? ValorPagamento { get; set; }
    [Newtonsoft.Json.JsonProperty(PropertyName = "installments")]
    public int? NumeroDeParcelas { get; set; }
    [Newtonsoft.Json.JsonProperty(PropertyName = "mode")]
     public int? TipoDePagamento { get; set; }
    [Newtonsoft.Json.JsonProperty(PropertyName = "finalizedWithSuccess")]
    public bool? FinalizadoComSucesso { get; set; }
    [Newtonsoft.Json.JsonProperty(PropertyName = "payerTransactionStatus")]
    public string? StatusDeAutorizacao { get; set; }
    [Newtonsoft.Json.JsonProperty(PropertyName = "nsu")]
    public string? Nsu { get; set; }
    [Newtonsoft.Json.JsonProperty(PropertyName = "authorizationCode")]
    public string? CodigoAutorizacao { get; set; }
    [Newtonsoft.Json.JsonProperty(PropertyName = "currency")]
    public string? Moeda { get; set; }
    [Newtonsoft.Json.JsonProperty(PropertyName = "country")]
    public string? Pais { get; set; }
    [Newtonsoft.Json.JsonProperty(PropertyName = "cancelledAt")]
    public string? DataDeCancelamento { get; set; }
    /// <summary>
    /// cancelationAmount is kept as a string, while the other amount fields in these models are
    /// int.
    /// </summary>
    [Newtonsoft.Json.JsonProperty(PropertyName = "cancelationAmount")]
    public string? ValorCancelado { get; set; }
    [Newtonsoft.Json.JsonProperty(PropertyName = "returnCodeId")]
    public string? CodigoDeRetorno { get; set; }
    [Newtonsoft.Json.JsonProperty(PropertyName = "coupon")]
    public string? Cupom { get; set; }
    [Newtonsoft.Json.JsonProperty(PropertyName = "recurring")]
    public string? Recorrencia { get; set; }
}

/// <summary>
/// Card BIN details; the first four strings are non-nullable but stay null if the reply omits them.
/// </summary>
public class TPayConsultaBinModel
{
    [Newtonsoft.Json.JsonProperty(PropertyName = "bin")]
    public string CodigoBin { get; set; } = null!;
    [Newtonsoft.Json.JsonProperty(PropertyName = "brand")]
    public string Bandeira { get; set; } = null!;
    [Newtonsoft.Json.JsonProperty(PropertyName = "issuer")]
    public string Issuer { get; set; } = null!;
    [Newtonsoft.Json.JsonProperty(PropertyName = "country")]
    public string Pais { get; set; } = null!;
    [Newtonsoft.Json.JsonProperty(PropertyName = "product")]
    public string? Produto { get; set; }
    [Newtonsoft.Json.JsonProperty(PropertyName = "combo")]
    public string? Combo { get; set; }
    [Newtonsoft.Json.JsonProperty(PropertyName = "funding")]
    public string? Funding { get; set; }
    [Newtonsoft.Json.JsonProperty(PropertyName = "technology")]
    public string? Tecnologia { get; set; }

}

/// <summary>
/// Error entry of the query reply; unlike TPayErroCheckoutModel, code is an int and the text comes
/// from the key field.
/// </summary>
public class TPayConsultaErrosModel
{
    [Newtonsoft.Json.JsonProperty(PropertyName = "code")]
    public int CodigoDoErro { get; set; }
    [Newtonsoft.Json.JsonProperty(PropertyName = "key")]
    public string Descricao { get; set; } = null!;
    [Newtonsoft.Json.JsonProperty(PropertyName = "origin")]
    public string? OrigemDoRetorno { get; set; }
    [Newtonsoft.Json.JsonProperty(PropertyName = "params")]
    public List<string>? Parametros { get; set; }
}
