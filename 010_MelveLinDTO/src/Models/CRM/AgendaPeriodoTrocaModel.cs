/*
 * Holds one row of the trade-period schedule as plain get/set properties with no logic. A row is a
 * vehicle identified by chassis, with its customer, seller, sale date, mileage and trade-period
 * data. The nullable members (PeriodoTroca, KmAtual, DataVenda, DataContato, Familia,
 * FamiliaGrupo) can be absent. Value-type members default to zero, false or the null char when no
 * value is set.
 */
using System;


namespace MelveLin.DTO.Models.CRM;

public class AgendaPeriodoTrocaModel
{
    public long Contato { get; set; }
    public string Chassi { get; set; }
    public string Veiculo { get; set; }
    public string Modelo { get; set; }
    public int Cliente { get; set; }
    public string NomeCliente { get; set; }
    public int DiasTroca { get; set; }
    public int KmTroca { get; set; }
    public DateTime? DataContato { get; set; }
    public string Situacao { get; set; }
    public int? PeriodoTroca { get; set; }
    public string DescricaoPeriodoTroca { get; set; }
    public int Departamento { get; set; }
    public int UsuarioAbriu { get; set; }
    public int UsuarioEncaminhado { get; set; }
    public int Vendedor { get; set; }
    public string NomeVendedor { get; set; }
    public int RegiaoCliente { get; set; }
    public int? KmAtual { get; set; }
    public DateTime? DataVenda { get; set; }
    public string DescricaoContato { get; set; }
    public bool Selecionado { get; set; }
    /// <summary>
    /// This is a single char, unlike the other text members here, so an unset value is '\0' rather
    /// than null.
    /// </summary>
    public char ProprietarioAtual { get; set; }
    public int AnoFabricacao { get; set; }
    public int? Familia { get; set; }
    public int? FamiliaGrupo { get; set; }
    public string Marca { get; set; }
    public int QuantidadeVeiculos { get; set; }
    public string TipoPeriodo { get; set; }
    public string VerificaKmVeiculo { get; set; }
    public string ProximoPeriodoTroca { get; set; }
    public string Cor { get; set; }
}
