/*
 * Holds two single-character flags, both non-nullable, so each defaults to '\0' when unset.
 */
using MelveLin.DTO.Models.VeiculoCompartilhado;

namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class RevendaModel
    {
        public char IcmsDesoneradoNovaformula { get; set; }
        public char NaodescontarIcmsdesonerado { get; set; }
    }
}
