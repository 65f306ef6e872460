/*
 * Request shapes sharing a base of Operacao, Empresa, Revenda, Usuario and DadosCliente. One
 * subclass carries a single OfiPecaDisponivelPorOs in Peca, and the other carries a list in Pecas
 * plus fields for the whole OS.
 */
namespace MelveLin.DTO.Models.Oficina;
public class AlocarDevolverPecasPorOsSelecionarRemoverBaseRequest
{
    public EnumOperacao Operacao { get; set; }
    public int Empresa { get; set; }
    public int Revenda { get; set; }
    public int Usuario { get; set; }
    public OfiOrdemServicoDadosClientePorOs DadosCliente { get; set; }
}

public class AlocarDevolverPecasPorOsSelecionarRemoverRequest : AlocarDevolverPecasPorOsSelecionarRemoverBaseRequest
{
    public OfiPecaDisponivelPorOs Peca { get; set; }
}

public class AlocarDevolverPecasPorOsRequest : AlocarDevolverPecasPorOsSelecionarRemoverBaseRequest
{
    public List<OfiPecaDisponivelPorOs> Pecas { get; set; }
    public long Contato { get; set; }
    public string Observacao { get; set; }
    public char? TipoAtendimento { get; set; }
    public int Mecanico { get; set; }
    public int SecaoOficina { get; set; }
    /// <summary>
    /// This NroOs applies to the whole request, while each item in Pecas also carries its own
    /// NroOs.
    /// </summary>
    public int NroOs { get; set; }
}
