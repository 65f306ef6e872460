/*
 * Requests for closing a service order share FechamentoOSPadrao, which identifies the order by
 * company, dealership, number and one-char service type. FechamentoOSRequest adds the user and
 * optional closing settings. AlteraTransacaoRequest adds a new transaction code and a prompt
 * answer, both as strings.
 */
namespace MelveLin.DTO.Requests.Oficina;

public class FechamentoOSPadrao
{
    public int Empresa { get; set; }
    public int Revenda { get; set; }
    public int NroOS { get; set; }
    public char TipoServicoOS { get; set; }
}

public class FechamentoOSRequest : FechamentoOSPadrao
{
   
    public int Usuario { get; set; }
    /// <summary>
    /// Every option is nullable, so an unset flag or amount reaches the receiver as null rather
    /// than as a default char or 0.
    /// </summary>
    public char? CalculaInssFm { get; set; }
    public char? CalculaIssqnRetidoFm { get; set; }
    public char? DescontarValorIcmsDesoneradoNota { get; set; }
    public decimal? ValorFranquia { get; set; }
    public decimal? ValorDescontoFranquia { get; set; }
    public decimal? PctIssqnfm { get; set; }
    public bool? GarantiaRenault { get; set; }
    public char? EncerrarOsPorSolicitacao { get; set; }
    public string? ListSolicitacoesFechamento { get; set; }
    public int? DescontoCondicional { get; set; }
    public decimal? PerFranquiaPecas { get; set; }
    public decimal? PerFranquiaServicos { get; set; }
    public int? TipoRateio { get; set; }
}

public class AlteraTransacaoRequest : FechamentoOSPadrao
{
    public string NovaTransacao { get; set; }
    public string PerguntaExecutaValorizacao { get; set; }
}
