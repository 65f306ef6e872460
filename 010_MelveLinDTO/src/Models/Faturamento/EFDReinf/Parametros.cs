/*
 * Holds one setting, GravarLogSQLeJSON, as a string rather than a bool.
 */
namespace MelveLin.DTO.Models.Faturamento.EFDReinf
{
    public class Parametros
    {
        public string GravarLogSQLeJSON { get; set; }
    }
}
