/*
 * Wraps a list of ScoreVendedoresVeiculosModel rows into a single response object.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Veiculo
{
    public class ScoreVendedoresResponseModel
    {
        public List<ScoreVendedoresVeiculosModel> ScoreVendedores { get; set; }
    }
}
