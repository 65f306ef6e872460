/*
 * Lists three NPS survey kinds, 0 to 2: owner feedback for sales, owner feedback for services, and
 * driver feedback.
 */
using System.ComponentModel;

namespace MelveLin.DTO.Enums
{
    public enum ScaPesquisaNpsTipo
    {
        [Description("Owner Feedback - Vendas")]
        OwnerFeedbackVendas = 0,
        [Description("Owner Feedback - Servicos")]
        OwnerFeedbackServicos = 1,
        [Description("Driver Feedback")]
        DriverFeedback = 2
    }
}
