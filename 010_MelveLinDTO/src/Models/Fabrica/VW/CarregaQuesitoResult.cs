/*
 * A result wrapper whose ListaQuesitos is null until assigned. Each InfoQuesito carries a year and
 * month, three texts, the nullable doubles DN and Regiao, the string fields CampoRev and CampoReg,
 * and chart data.
 */
namespace MelveLin.DTO.Models.Fabrica.VW;

public class CarregaQuesitoResult
{
    public List<InfoQuesito> ListaQuesitos { get; set; }
}

public class InfoQuesito
{
    public int Ano { get; set; }
    public int Mes { get; set; }
    public string Questao { get; set; }
    public string Dicas { get; set; }
    public string Processo { get; set; }
    /// <summary>
    /// This value is nullable, so null stands for no number rather than 0; Regiao works the same
    /// way.
    /// </summary>
    public double? DN { get; set; }
    public string CampoRev { get; set; }
    public double? Regiao { get; set; }
    public string CampoReg { get; set; }
    public Utils.Model.DadosGraficoFormatado Grafico { get; set; }
}
