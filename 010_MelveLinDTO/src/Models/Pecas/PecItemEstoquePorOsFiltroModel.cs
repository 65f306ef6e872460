/*
 * Filter adding CodEmpresa, CodRevenda and NroOs to the inherited BuscaSelRegistro fields.
 */
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.DTO.Models.Pecas {
    public class PecItemEstoquePorOsFiltroModel : BuscaSelRegistro {
        public int CodEmpresa { get; set; }
        public int CodRevenda { get; set; }
        public int NroOs { get; set; }
    }
}
