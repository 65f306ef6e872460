/*
 * A test-drive record held entirely as strings, so HabilitacaoValidade is text that is not parsed
 * here.
 */
namespace MelveLin.DTO.Models.Fabrica.Selrozo;

public class DadosTestDriveModel
{
    public string Cliente { get; set; }
    public string Habilitacao { get; set; }
    public string HabilitacaoValidade { get; set; }
    public string Veiculo { get; set; }
    public string Placa { get; set; }
    public string CorExterna { get; set; }
}
