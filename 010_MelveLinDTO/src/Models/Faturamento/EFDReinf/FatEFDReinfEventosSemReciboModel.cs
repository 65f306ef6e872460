/*
 * Pairs an event id with its NrRecArqBase, both as strings.
 */
namespace MelveLin.DTO.Models.Faturamento.EFDReinf
{
    public class FatEFDReinfEventosSemReciboModel
    {
        public string IdEvento { get; set; }
        public string NrRecArqBase { get; set; }
    }
}
