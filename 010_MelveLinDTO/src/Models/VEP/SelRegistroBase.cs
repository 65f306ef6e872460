/*
 * Base for selection requests, holding the chosen records as one string.
 */
namespace MelveLin.DTO.Models.VEP;

public class SelRegistroBase
{
    public string Selecionados { get; set; }
}
