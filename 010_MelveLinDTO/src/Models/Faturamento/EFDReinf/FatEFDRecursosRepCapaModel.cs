/*
 * Carries the four string fields of FatEFDRecursosRep without its InfoRecursos and InfoProcs
 * lists.
 */
using MelveLin.DTO.Attributes;

namespace MelveLin.DTO.Models.Faturamento.EFDReinf
{
    public class FatEFDRecursosRepCapaModel
    {
        public string CnpjAssocDesp { get; set; }
        public string VlrTotalNRet { get; set; }
        public string VlrTotalRep { get; set; }
        public string VlrTotalRet { get; set; }
    }
}
