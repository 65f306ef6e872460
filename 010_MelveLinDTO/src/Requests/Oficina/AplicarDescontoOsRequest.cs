/*
 * Holds two request classes with no logic. PermiteAlterarOrcamentoRequest pairs company,
 * dealership, contact and user with an OperacaoAlteracaoOrcamento value. AplicarDescontoOsRequest
 * carries a service order's identity and its discount figures.
 */
namespace MelveLin.DTO.Requests.Oficina;

public class PermiteAlterarOrcamentoRequest
{
    public int Empresa { get; set; }
    public int Revenda { get; set; }
    public long Contato { get; set; }
    public int Usuario { get; set; }
    public OperacaoAlteracaoOrcamento Operacao { get; set; }
}

public class AplicarDescontoOsRequest
{
    public int Empresa { get; set; }
    public int Revenda { get; set; }
    public int Usuario { get; set; }

    public long Contato { get; set; }
    /// <summary>
    /// NroOs and ClienteNf are nullable, so callers may leave them unset; TipoOs is a string, while
    /// TipoServicoOs is a single char.
    /// </summary>
    public int? NroOs { get; set; }
    public string TipoOs { get; set; }
    public char TipoServicoOs { get; set; }
    public int? ClienteNf { get; set; }

    /// <summary>
    /// Discounts come as Per and Val pairs, one pair each for Mo, Peca and their BeltaroPromo
    /// variants; no code here keeps a pair in step.
    /// </summary>
    public decimal PerDescontoMo { get; set; }
    public decimal ValDescontoMo { get; set; }

    public decimal PerDescontoPeca { get; set; }
    public decimal ValDescontoPeca { get; set; }

    public decimal PerDescontoMoBeltaroPromo { get; set; }
    public decimal ValDescontoMoBeltaroPromo { get; set; }

    public decimal PerDescontoPecaBeltaroPromo { get; set; }
    public decimal ValDescontoPecaBeltaroPromo { get; set; }

    /// <summary>
    /// Funcao and UsuarioAprovador stay null unless set, and the explicit null matches the default
    /// for int?.
    /// </summary>
    public int? Funcao { get; set; } = null;
    public int? UsuarioAprovador { get; set; }
}
