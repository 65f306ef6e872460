/*
 * Four unvalidated filter values; Placa and Chassi are strings with no length limit.
 */
using System.Runtime.CompilerServices;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiFiltroVeiculoAlteracaoChassiModel
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public string Placa { get; set; }

        public string Chassi { get; set; }
    }
}
