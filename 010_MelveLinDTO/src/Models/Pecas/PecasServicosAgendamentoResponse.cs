/*
 * A flat item in a scheduling result with its type, request number, code, description, quantity
 * and situation, plus a nullable kit, flag, total and date.
 */
#nullable disable
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas;

public class PecasServicosAgendamentoResponse
{
    public string Tipo { get; set; }
    public int NumeroSolicitacao { get; set; }
    /// <summary>
    /// Kit, GarantiaRecallLanreria, ValorTotal and DataSolicitacao are nullable, so null means no
    /// value, while the other value-type members default to 0.
    /// </summary>
    public int? Kit { get; set; }
    public string Codigo { get; set; }
    public string Descricao { get; set; }
    public decimal Quantidade { get; set; }
    public int Situacao { get; set; }
    public int NumeroLancamento { get; set; }
    public int ItemEstoque { get; set; }
    public string TipoServicoOs { get; set; }
    public char? GarantiaRecallLanreria { get; set; }
    public decimal? ValorTotal { get; set; }
    public DateTime? DataSolicitacao { get; set; }
}
