/*
 * One RecursosReps entry of FatEFDEvtAssocDespRepModel: three totals held as strings, plus nested
 * InfoRecursos and InfoProcs lists that are both null until assigned.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Faturamento.EFDReinf
{
    public class FatEFDRecursosRep
    {
        public string CNPJAssocDesp { get; set; }
        public string VlrTotalNRet { get; set; }
        public string VlrTotalRep { get; set; }
        public string VlrTotalRet { get; set; }

        public List<FatEFDInfoRecurso> InfoRecursos { get; set; }
        public List<FatEFDInfoProc> InfoProcs { get; set; }
    }
}
