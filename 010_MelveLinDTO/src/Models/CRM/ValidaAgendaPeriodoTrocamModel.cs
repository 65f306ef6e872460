/*
 * Holds one vehicle row checked for the trade-period schedule: chassis, customer, model, sale
 * date, mileage and trade-period data, plus the grouping fields Agrupa and ChassiAgrupado.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.CRM;

public class ValidaAgendaPeriodoTrocamModel
{
    public string Chassi { get; set; }
    public string Veiculo { get; set; }
    public int Cliente { get; set; }
    public int? QuantidadeVeiculos { get; set; }
    public char ProprietarioAtual { get; set; }
    public int? Regiao { get; set; }
    public string Modelo { get; set; }
    public int AnoFabricacao { get; set; }
    public DateTime? DataVenda { get; set; }
    public int? Familia { get; set; }
    public int? KmAtual { get; set; }
    public int? FamiliaGrupo { get; set; }
    public string Marca { get; set; }
    public int PeriodoTroca { get; set; }
    public string DescricaoPeriodoTroca { get; set; }
    /// <summary>
    /// These are nullable chars here but strings in AgendaPeriodoTrocaModel. PeriodoTroca is a
    /// non-null int here but int? there, and QuantidadeVeiculos is the reverse. Copying between the
    /// two classes therefore needs conversions.
    /// </summary>
    public char? TipoPeriodo { get; set; }
    public char? VerificaKmVeiculo { get; set; }
    public string ProximoPeriodoTroca { get; set; }
    public char Agrupa { get; set; }
    public string ChassiAgrupado { get; set; }
    public string Descricao { get; set; }
}
