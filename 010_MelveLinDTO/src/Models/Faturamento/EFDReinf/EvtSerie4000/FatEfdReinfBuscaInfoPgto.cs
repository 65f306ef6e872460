/*
 * One payment group row: invoice number and series with NatRend, Id_IdePgto and Observ, the same
 * five fields as SelectIdePgto.
 */
using MelveLin.Utils;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Faturamento.EFDReinf.EvtSerie4000
{
    public class FatEfdReinfBuscaInfoPgto
    {
        public string NroNfse { get; set; }
        public string SerieNfse { get; set; }
        public string NatRend { get; set; }
        public string Id_IdePgto { get; set; }
        public string Observ { get; set; }
    }
}
