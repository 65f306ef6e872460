/*
 * Shapes for sending a service order payment to Payhub. PecInterfacePayhubModel holds the order
 * totals and the PecLancamentosItensPayhubModel items to pay. EnviaPagamentoPayhubModel extends it
 * with the chosen installment conditions, the client, the originating attendance data and the
 * DadosConfiguracaoPayhub references. The other types carry the selected order list, button
 * visibility, send status, client data, and the filter and rows of available payment conditions.
 */
using MelveLin.DTO.Models.Geral;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas;
public class PecListaOsSelecionadas : DadosIdentificacaoAtendimentoModel
{
    public string ListaOsSelecionadas { get; set; } = null!;
}
public class PecVisibilidadeBotoesPayhubModel
{
    public bool HabilitaEnvioDoLink { get; set; }
    public bool HabilitaConsultaDoStatus { get; set; }
    public string MensagemConfirmacao { get; set; } = null!;
}


public class PecStatusEnvioPayhubModel
{
    public string IdEnvio { get; set; } = null!;
    public char? Situacao { get; set; }
    public string TipoRequisicao { get; set; } = null!;
}


public class PecLancamentosItensPayhubModel
{
    public int Lancamento { get; set; }
    public char Tipo { get; set; }
    public string CodigoItem { get; set; } = null!;
    public string DescricaoItem { get; set; } = null!;
    public decimal Quantidade { get; set; }
    public decimal ValorUnitario { get; set; }
    public decimal ValorTotal { get; set; }
    public decimal ValorDesconto { get; set; }
    public decimal? BasePis { get; set; }
    public char? CalculaPisCofinsStMonofase { get; set; }
    /// <summary>
    /// True only when CalculaPisCofinsStMonofase is exactly 'S'; null or any other char gives
    /// false.
    /// </summary>
    public bool ItemCalculaPisCofinsStMono => CalculaPisCofinsStMonofase == 'S';
    public char? TributaPisStCofinsStCsll { get; set; }
    /// <summary>
    /// Null counts as 'S', so an unset flag yields true; only a non-'S' value such as 'N' yields
    /// false.
    /// </summary>
    public bool ServicoTributaPcc => (TributaPisStCofinsStCsll ?? 'S') == 'S';
    
}
public class PecInterfacePayhubModel
{
    public string TipoServicoOS { get; set; } = null!;
    public long NumeroOS { get; set; }
    public decimal DescontoTotalEmPecas { get; set; }
    public decimal ValorTotalEmPecas { get; set; }
    public decimal DescontoTotalEmServicos { get; set; }
    public decimal ValorTotalEmServicos { get; set; }
    /// <summary>
    /// These franquia, retained tax, PCC and additional amounts are double while the other totals
    /// are decimal, so combining them needs an explicit conversion.
    /// </summary>
    public double ValorFranquia { get; set; }
    public double ValorIssRetido { get; set; }
    public double ValorIcmsRetido { get; set; }
    public double ValorPCC { get; set; }
    public double ValorAdicional { get; set; }
    public decimal ValorTotal { get; set; }
    /// <summary>
    /// Nullable despite the null! initializer, so it stays null until items are assigned.
    /// </summary>
    public List<PecLancamentosItensPayhubModel>? ItensParaPagar { get; set; } = null!;
    public bool? isPagarme { get; set; }
    public string? SolicitacoesOs { get; set; } = null!;
}


public class PecDadosClientePayhubModel
{
    public int CodigoCliente { get; set; }
    public string Nome { get; set; } = null!;
    public string? Email { get; set; }
}




public class FiltroCondicoesPagamentoPayhubModel : DadosIdentificacaoAtendimentoModel
{
    public double ValorTotal { get; set; }
    public string CondicaoPagamento { get; set; } = null!;
}

public class ListaCondicoesPagamentoPayhubModel
{
    public int Condicao { get; set; }
    public int Parcela { get; set; }
    public decimal ValorParcela { get; set; }
}
public class EnviaPagamentoPayhubModel : PecInterfacePayhubModel
{
    /// <summary>
    /// [Required] only rejects a null list; an empty list still passes validation.
    /// </summary>
    [Required]
    public List<ListaCondicoesPagamentoPayhubModel> CondicaoPagamentoEscolhida { get; set; } = default!;
    public PecDadosClientePayhubModel DadosCliente { get; set; } = default!;
    public DadosIdentificacaoAtendimentoModel DadosOrigem { get; set; } = default!;
    public DadosConfiguracaoPayhub ReferenciasPagamento { get; set; } = default!;
}
