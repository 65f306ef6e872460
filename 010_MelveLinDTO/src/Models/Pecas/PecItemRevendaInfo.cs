/*
 * Three read shapes for a Revenda stock item, split into cadastro, cost and demand groups. None of
 * them carries the item key, so callers keep the key alongside. Only the cadastro group has length
 * limits, which MaxLength validation checks.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas;

public class PecItemRevendaInfoCadastroModel
{
    public int Grupo { get; set; }

    [MaxLength(3)]
    public string GrupoDesconto { get; set; }

    public double QuantidadeEmbalagem { get; set; }
    public int Categoria { get; set; }
    public double AliquotaIpi { get; set; }
    public DateTime? DataDoCadastro { get; set; }
    public DateTime? DataUltimaCompra { get; set; }

    [MaxLength(3)]
    public string ClasseFabrica { get; set; }
    public double BaseIcmsRetido { get; set; }
    public double ValorIcmsRetido { get; set; }

    [MaxLength(1)]
    public string ClassificacaoABC { get; set; }

    [MaxLength(1)]
    public string Classificacao123 { get; set; }
}

public class PecItemRevendaInfoCustoModel
{
    /// <summary>
    /// Every cost is nullable, so a missing cost stays distinct from a zero cost.
    /// </summary>
    public double? CustoMedio { get; set; }
    public double? CustoMedioSemIcmsRetido { get; set; }
    public double? CustoMedioTerceiros { get; set; }
    public double? CustoReposicao { get; set; }
}

public class PecItemRevendaInfoDemandaModel
{
    public double DemandaBalcao { get; set; }
    public double DemandaOficina { get; set; }
    public double DemandaMedia { get; set; }
    public double DemandaTelemark { get; set; }
    public double DemandaTotal { get; set; }
}
