/*
 * Problem record that adds its Problema number to the base fields.
 */
namespace MelveLin.DTO.Models.Oficina;

public class OfiRegistroProblemaModel : OfiRegistroProblemaBaseModel
{
    public int Problema { get; set; }
}
