/*
 * Pairs company, branch and user identifiers with the reservation data for a single vehicle.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo
{
    public class ReservarVeiculoParamModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
        public VeiVeiculoReservaModel DadosReservaVeiculo { get; set; }
    }
}
