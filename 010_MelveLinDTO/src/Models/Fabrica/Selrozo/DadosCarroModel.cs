/*
 * Holds only a Chassi and a CorExterna string, with no logic or validation.
 */
namespace MelveLin.DTO.Models.Fabrica.Selrozo;

public class DadosCarroModel
{
    public string Chassi { get; set; }
    public string CorExterna { get; set; }
}
