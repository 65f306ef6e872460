/*
 * A test-drive report row in which every field is a string, including Ficha, which the filter
 * holds as a long, and CarteiraHabilitacaoValidade, which the filter holds as DateTime?.
 */
namespace MelveLin.DTO.Models.Fabrica.Selrozo;

public class RelatorioTestDriveModel
{
    public string Ficha { get; set; }
    public string NomeCliente { get; set; }
    public string CarteiraHabilitacao { get; set; }
    public string CarteiraHabilitacaoValidade { get; set; }
    public string Modelo { get; set; }
    public string CorExterna { get; set; }
    public string Placa { get; set; }
    public string Marca { get; set; }
}
