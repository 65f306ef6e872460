using MelveLin.Infra.Interfaces;

using MelveLin.Infra.Modulos;

using MelveLin.Utils;
using MelveLin.DTO;
using MelveLin.DTO.Results.Fabrica.Selrozo.Relatorios;
using static MelveLin.Utils.CNPComponentes.CNPUtils;

namespace MelveLin.Fabrica.Selrozo.Modulos
{
    public partial class DadosTestDriveModulo : BaseModulo
    {
    }
}
