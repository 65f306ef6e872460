/*
 * Instances are created only through the two-argument constructor, and both properties stay
 * settable afterward.
 */
namespace MelveLin.DTO.Models.Oficina;

public class TipoServicoCombo
{
    public TipoServicoCombo(string value, string desc)
    {
        this.value = value;
        this.desc = desc;
    }

    public string value { get; set; }
    public string desc { get; set; }
}
