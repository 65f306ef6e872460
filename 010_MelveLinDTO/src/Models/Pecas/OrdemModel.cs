/*
 * Holds two nullable ints: Ordem and RegistroDist.
 */
namespace MelveLin.DTO.Models.Pecas;

public class OrdemModel
{
    public Nullable<int> Ordem { get; set; }
    public Nullable<int> RegistroDist { get; set; }
}
