/*
 * One recall entry inside a FabricaDRARORORecallRequestModel, with the decision taken on it and an
 * optional cancellation reason and justification.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Fabrica.DRARORO
{
    public class FabricaDRARORORecallPendenteRequestModel
    {
        public string CodigoRecallDpc { get; set; }
        public string CodigoRecall { get; set; }

        /// <summary>
        /// RegularExpression needs the pattern to match the whole value, so Status passes only as a
        /// single R, A or N.
        /// </summary>
        [RegularExpression("[RAN]", ErrorMessage = "R -> Realizar  A -> Agendar N -> Não realizar")]
        public char Status { get; set; }
        public int? MotivoCancelamento { get; set; }
        public string Justificativa { get; set; }
    }
}
