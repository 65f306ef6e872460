/*
 * Carries one Payhub send record: company, revenda, contato, service type, amount, request and
 * order ids, access URL and validity, e-mail and the reference codes. Alongside it sit small
 * parameter sets: service order print flags, PCC settings with derived booleans, franquia amounts,
 * industrialization transactions and default values for the bank and origin selectors.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas;

public class FatPayhubEnvioModel
{
    [Required]
    public int Empresa { get; set; }
    [Required]
    public int Revenda { get; set; }
    [Required]
    public long Contato { get; set; }
    /// <summary>
    /// Accepts a lone I, E, R, G or O, or one of I, E, R, G followed by 1 to 99999 with no leading
    /// zero: "R" and "G125" pass, while "O5" and "I0" fail. The attribute must match the whole
    /// string, and null or empty passes.
    /// </summary>
    [RegularExpression(@"^([IERGO]\b)|^([IERG](([1-9][0-9]{0,4}|99999))$)", ErrorMessage = "Escolha o tipo de serviço")]
    public string Tipo { get; set; } = null!;
    [MaxLength(200)]
    public string? Descricao { get; set; }
    public int Usuario { get; set; }
    public DateTime? Agora { get; set; }
    public decimal ValorTotal { get; set; }
    public string IdRequisicao { get; set; } = null!;
    public string? UrlAcesso { get; set; }
    public string? DataValidade { get; set; }
    public string OrdemMercante { get; set; } = null!;
    public string Email { get; set; } = null!;
    public int? Banco { get; set; }
    public int? OrigemCartao { get; set; }
    public int? OrigemAdiantamento { get; set; }
    public int? Condicao { get; set; }
}

public class OfiImprimeServicoNf
{
    public char? OrdemProducao { get; set; }
    public char? TipoIndustrializacao { get; set; }
}
public class ParametrosPccRevendaNoPayhub
{
    public char? TributaPccValorVenda { get; set; }
    /// <summary>
    /// An unset TributaPccValorVenda falls back to 'M'.
    /// </summary>
    public char PeriodoTributacaoPcc => TributaPccValorVenda ?? 'M';
    public char? PccRegimeCaixa { get; set; }
    /// <summary>
    /// Each derived flag here is true only for its exact char and false for null:
    /// PccEmNomeDoCliente checks 'F', the others check 'S'.
    /// </summary>
    public bool RevendaUsaPccRegimeCaixa => PccRegimeCaixa == 'S';
    public char? PccEmNomeDoCliente { get; set; }
    public bool RevendaUsaClienteFaturamentoParaPcc => PccEmNomeDoCliente == 'F';
    public char? ReterPisCofinsStMono { get; set; }
    public bool RevendaRetemPisCofinsStMono => ReterPisCofinsStMono == 'S';
}

public class ValoresFranquiaPayhub
{
    public double ValorFranquia { get; set; }
    public decimal FranquiaPecas { get; set; }
    public decimal FranquiaServico { get; set; }
}
public class OfiTransacaoIndustrializacaoModel
{
    public char? TipoIndustrializacao { get; set; }
    public string CodigoTransacao1 { get; set; } = null!;
    public string CodigoTransacao2 { get; set; } = null!;
    public string CodigoTransacao3 { get; set; } = null!;
    public string TransacaoIndustrializacao { get; set; } = null!;
}

public class ValoresDefaultSelRegistrosModel
{
    public ValorDefaultModel ValorDefaultBanco { get; set; }
    public ValorDefaultModel ValorDefaultOrigemCartao { get; set; }
    public ValorDefaultModel ValorDefaultOrigemAdiantamento { get; set; }
}
public class ValorDefaultModel
{
    public string? fCampoChave { get; set; }
    public string? fCampoDescricao { get; set; }
}
