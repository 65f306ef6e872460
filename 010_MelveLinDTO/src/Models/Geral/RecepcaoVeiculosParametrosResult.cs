/*
 * Carries a single boolean, BtnAgendaTestDriveVisible, as the lookup's result.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class RecepcaoVeiculosParametrosResult
    {
        public bool BtnAgendaTestDriveVisible { get; set; }
    }
}
