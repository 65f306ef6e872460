/*
 * Row type for ConsultaReceptivoResult.ConsultaReceptivo: a long Cliente code, nullable text
 * fields and a nullable DtaManutencao.
 */
using System;

namespace MelveLin.DTO.Models.Oficina.GestaoPosVendas;
public class SelecaoReceptivo
{
    public long Cliente { get; set; }
    public string? Nome { get; set; }
    public string? MunicipioEntrega { get; set; }
    public string? UfEntrega { get; set; }
    public string? Chassi { get; set; }
    public DateTime? DtaManutencao { get; set; }
    public string? Solicitacao { get; set; }
}
