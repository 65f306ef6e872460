/*
 * Holds the CRM fields of a vehicle sale proposal: an optional financing term and model year, plus
 * the Molicar code and model.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Diagnostics.CodeAnalysis;

namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiPropostaVendaVeiculosCrmModel
    {
        public int? PrazoFinanciamento { get; set; }
        public string CodigoMolicar { get; set; }
        public string ModeloMolicar { get; set; }
        public int? AnoModelo { get; set; }
    }
}
