/*
 * Holds four int counters: the required and the owed quantity, each with its checked count.
 */
namespace MelveLin.DTO.Models.Pecas;

public class RomaneioConferidoModel
{
    public int QuantidadeRequerida { get; set; }
    public int ConferidoRequerido { get; set; }
    public int QuantidadeDevida { get; set; }
    public int ConferidoDevido { get; set; }
}
