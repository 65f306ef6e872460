/*
 * Quantity and classification fields shared by the per-Empresa and per-filial models. Each
 * classification string holds at most one character. QuantidadeDisponivel and CustoReposicao are
 * nullable, so null means no value rather than zero.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas;

public class PecItemRevendaQuantidadesFiliaisBase
{
    public int Empresa { get; set; }
    public int Revenda { get; set; }
    public int CodigoEstoque { get; set; }
    public double QuantidadeContabil { get; set; }
    public double QuantidadePedida { get; set; }
    public double DemandaMedia { get; set; }

    [MaxLength(1)]
    public string ClassificacaoABC { get; set; }

    [MaxLength(1)]
    public string Classificacao123 { get; set; }
    public double? QuantidadeDisponivel { get; set; }
    public string CodigoReferenciaFabrica { get; set; }
    public double? CustoReposicao { get; set; }
}
