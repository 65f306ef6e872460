/*
 * Holds one ComponentesVisiveis value for each of six kit fields, from TipoKit through KitFabrica,
 * so they can be returned together.
 */
using MelveLin.DTO.Models.Geral;

namespace MelveLin.DTO.Results.Geral.Compartilhado.SelKit;

public class SelKitPreparaResult
{
    public ComponentesVisiveis TipoKit { get; set; }
    public ComponentesVisiveis ProcurarPelo { get; set; }
    public ComponentesVisiveis TipoKitCadastro { get; set; }
    public ComponentesVisiveis Kit { get; set; }
    public ComponentesVisiveis DesKit { get; set; }
    public ComponentesVisiveis KitFabrica { get; set; }
}
