/*
 * Request, filter and result shapes for a paged Origem lookup. The requests extend
 * BuscaSelRegistro with Empresa and Revenda, the filter maps its fields through SQLPaginacaoFiltro
 * to ORIGEM and DES_ORIGEM, and each result row returns the codes and DesOrigem.
 */
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Model;

namespace MelveLin.DTO.Models.Financeiro;

public class SelRegistroFinOrigemResult
{
    public int Empresa { get; set; }
    public int Revenda { get; set; }
    public int Origem { get; set; }
    public string DesOrigem { get; set; }
}

public class SelRegistroFinOrigemFiltro
{
    [SQLPaginacaoFiltro("ORIGEM")]
    public int? Origem { get; set; }

    [SQLPaginacaoFiltro("DES_ORIGEM")]
    public string DesOrigem { get; set; }
}

public class SelRegistroFinOrigemRequest : BuscaSelRegistro
{
    public int Empresa { get; set; }
    public int Revenda { get; set; }
    public int? DespesaCliente { get; set; }
}

public class SelRegistroFinOrigemRevendasRequest : BuscaSelRegistro
{
    public int Empresa { get; set; }
    public int Revenda { get; set; }
    public char? TodasRevendas { get; set; }
}
