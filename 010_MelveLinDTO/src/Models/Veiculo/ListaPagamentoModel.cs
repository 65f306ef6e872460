/*
 * Flat payment row for listings: the five-part key, financial approval date, situation as text,
 * condition description and amount. DtaPagamento stays null unless it is set.
 */
using System;

namespace MelveLin.DTO.Models.Veiculo;

public class ListaPagamentoModel
{
    public int Empresa { get; set; }

    public int Revenda { get; set; }

    public int Proposta { get; set; }

    public int Negociacao { get; set; }

    public int NumeroPagamento { get; set; }

    public DateTime DtaAprFinanceiro { get; set; }

    public string Situacao { get; set; }

    public string DesCondicao { get; set; }

    public decimal ValPagamento { get; set; }
    public DateTime? DtaPagamento { get; set; } = null;
}
