/*
 * Attaches a column expression string to each property through SQLPaginacaoFiltro; both values are
 * optional.
 */
using MelveLin.Utils.Model;

namespace MelveLin.DTO.Requests.Gerencial
{
    public class ApuracaoGestaoCustosModuloFiltro
    {
        [SQLPaginacaoFiltro("GD.DEPARTAMENTO")]
        public int? Departamento { get; set; }

        [SQLPaginacaoFiltro("GD.NOME")]
        public string NomeDepartamento { get; set; }
    }
}
