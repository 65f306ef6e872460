/*
 * Shapes for picking card payment references: bank, card origin and card payment condition rows
 * each pair a nullable code with a description, and the two request types filter by Empresa and
 * Revenda plus either a Condicao or a Contato and Tipo. Filterable fields name a column through
 * SQLPaginacaoFiltro.
 */
using MelveLin.Utils.Model;

namespace MelveLin.DTO.Models.Pecas;

public class BancoCondicaoModel
{
    public int? Banco { get; set; }
    public string DesBanco { get; set; } = null!;
}

public class OrigemCartaoModel
{
    [SQLPaginacaoFiltro("ORIGEM")]
    public int? Origem { get; set; }
    [SQLPaginacaoFiltro("DES_ORIGEM")]
    public string DesOrigem { get; set; } = null!;
}
public class OrigemCartaoRequest
{
    public int Empresa { get; set; }
    public int Revenda { get; set; }
    public int Condicao { get; set; }
}

public class FormaPagamentoCartaoModel
{
    [SQLPaginacaoFiltro("CONDICAO")]
    public int? Condicao { get; set; }
    [SQLPaginacaoFiltro("DES_CONDICAO")]
    public string DesCondicao { get; set; } = null!;
}
public class FormaPagamentoCartaoRequest
{
    public int Empresa { get; set; }
    public int Revenda { get; set; }
    public long Contato { get; set; }
    public string Tipo { get; set; } = null!;
}
