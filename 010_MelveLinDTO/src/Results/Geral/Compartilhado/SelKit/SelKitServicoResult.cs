/*
 * Describes one kit service with its unit value, time units and a derived total.
 */
namespace MelveLin.DTO.Results.Geral.Compartilhado.SelKit;

public class SelKitServicoResult
{
public string? ModeloServico { get; set; }
    public string MaoDeObra { get; set; }
public string DesResumida { get; set; }
public decimal UnidadeTempo { get; set; }

public int Kit { get; set; }

public decimal ValUnitario { get; set; }

public int Servico { get; set; }

    /// <summary>
    /// Returns unit value times UnidadeTempo when both are positive, and 0 otherwise. For example,
    /// 80 × 1.5 gives 120.
    /// </summary>
    public decimal ValorTotal
    {
        get
        {
            return ValUnitario > 0 && UnidadeTempo > 0 ? ValUnitario * UnidadeTempo : 0;
        }
    }
}
