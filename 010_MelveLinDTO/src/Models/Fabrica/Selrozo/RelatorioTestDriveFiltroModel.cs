/*
 * A filter for a test-drive report. Empresa and Revenda are int? and can be left null, while Ficha
 * is a long that defaults to 0.
 */
namespace MelveLin.DTO.Models.Fabrica.Selrozo;

public class RelatorioTestDriveFiltroModel
{
    public string NomeCliente { get; set; }
    public string CarteiraHabilitacao { get; set; }
    public DateTime? CarteiraHabilitacaoValidade { get; set; }
    public string ChassiTestDrive { get; set; }
    public long Ficha { get; set; }
    public int? Empresa { get; set; }
    public int? Revenda { get; set; }
}
