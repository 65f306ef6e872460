/*
 * Pairs the new record data with the Id of the record being updated.
 */
namespace MelveLin.DTO.Models.PecBeltaroIOFeedback
{
    public class PecLinxioFeedbackEstruturaUpdateModel
    {
        public PecLinxioFeedbackModel NovosDadosRegistro { get; set; }
        public PecLinxioFeedbackBaseModel IdentificadorRegistro { get; set; }
    }
}
