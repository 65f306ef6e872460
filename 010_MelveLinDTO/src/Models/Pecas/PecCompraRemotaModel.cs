/*
 * Holds the state and delivery data used for a remote parts sale. Every field except Uf is
 * nullable, so callers must handle missing values.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas;
public class PecCompraRemotaModel
{
    public string? UfEntrega { get; set; }
    public string? UfCobranca { get; set; }
    public int? EnderecoMala { get; set; }
    public string? InscricaoEstadual { get; set; }
    public string Uf { get; set; }
    public double? PercentualPartilhaIcmsInter { get; set; }
    public char? ConsumidorFinal { get; set; }
    //consumidor final na ENT_FEDERAL
    public char? ConsumidorFinalFda { get; set; }
    //indicador de presença na operacao PV_OPERACAO
    public int? IndicadorPresenca { get; set; }
}
