/*
 * RelatorioData is one report row. Identifiers and counts are long, while the price and taxed
 * total are decimal. RelatorioConPecasGarantiaCabecalho carries only the name shown in the header.
 */
namespace MelveLin.DTO.Models.Fabrica.RENNOTIA;

public class RelatorioData
{
    public long NumeroSG { get; set; }
    public long Quantidade { get; set; }
    public decimal Preço { get; set; }
    public decimal TotalTributado { get; set; }
    public long Armazem { get; set; }
    public long NfEntrada { get; set; }
    public long NroOS { get; set; }
    public string TipoGarantia { get; set; }
    public long NfSaida { get; set; }
    public DateTime UltAlteracao { get; set; }
}

public class RelatorioConPecasGarantiaCabecalho
{
    public string NomeFantasia { get; set; }
}
