/*
 * Carries a single string, KmCaption, which is null until assigned.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class InputVisiveisPeriodoTrocaModel
    {
        public string KmCaption { get; set; }
    }
}
