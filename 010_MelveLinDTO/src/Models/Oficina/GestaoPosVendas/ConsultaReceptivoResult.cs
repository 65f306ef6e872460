/*
 * Bundles the SelecaoReceptivo and SelecaoVeiculos lists, both nullable, with an
 * AtivaSelecaoVeiculos flag and an optional MensagemAviso text.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Oficina.GestaoPosVendas;
public class ConsultaReceptivoResult
{
    public List<SelecaoReceptivo>? ConsultaReceptivo { get; set; }
    public List<SelecaoVeiculos>? ListaVeiculos { get; set; }
    public bool AtivaSelecaoVeiculos { get; set; }
    public string? MensagemAviso { get; set; }
}
