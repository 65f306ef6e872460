/*
 * Groups the lists of parts, services and additional information for a kit. None of the lists is
 * initialized, so each starts as null.
 */
namespace MelveLin.DTO.Results.Geral.Compartilhado.SelKit;

public class SelKitDadosResult
{
    public List<SelKitPecaResult> Pecas { get; set; }

    public List<SelKitServicoResult> Servicos { get; set; }

    public List<SelKitInfAdicionalResult> InfAdicionais { get; set; }
}
