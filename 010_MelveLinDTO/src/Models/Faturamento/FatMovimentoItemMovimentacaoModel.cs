/*
 * Carries one movement row with no Required fields. MaxLength caps TipoTransacao at 3,
 * SerieNotaFiscal at 5 and TipoMovimento at 1 character, while NomeCliente and the nullable
 * Cliente go unchecked.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Faturamento;

public class FatMovimentoItemMovimentacaoModel
{
    public int Empresa { get; set; }
    public int Revenda { get; set; }

    [MaxLength(3)]
    public string TipoTransacao { get; set; }

    public DateTime DataMovimento { get; set; }
    public long NumeroNotaFiscal { get; set; }

    [MaxLength(5)]
    public string SerieNotaFiscal { get; set; }
    public double Quantidade { get; set; }
    public double CustoMedioUnitario { get; set; }
    public double CustoMedioTotal { get; set; }

    [MaxLength(1)]
    public string TipoMovimento { get; set; }
    public int? Cliente { get; set; }
    public string NomeCliente { get; set; }
}
