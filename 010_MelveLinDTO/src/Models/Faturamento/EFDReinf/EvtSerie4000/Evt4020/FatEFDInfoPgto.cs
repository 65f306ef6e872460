/*
 * Evt4020 node that, unlike Evt4010's InfoPgto, keeps DtNfse and DtFG as DateTime but VlrBruto as
 * a string. It holds one FatEFDRetencoes object plus FatEFDInfoProcRet, FatEFDInfoProcJud and
 * FatEFDInfoPgtoExt lists. The nested object and the lists stay null until assigned, while the
 * DateTime fields default to DateTime.MinValue.
 */
using System;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Faturamento.EFDReinf.EvtSerie4000.Evt4020 {
    public class FatEFDInfoPgto {

        public string TpInscEstab { get; set; }
        public string NrInscEstab { get; set; }
        public string NmRazaoEstab { get; set; }

        public string NroNfse { get; set; }
        public string SerieNfse { get; set; }
        public string ServicoNfse { get; set; }
        public DateTime DtNfse { get; set; }

        public DateTime DtFG { get; set; }
        public string VlrBruto {  get; set; }

        public string IndFciScp { get; set; }
        public string NrInscFciScp { get; set; }
        public string PercSCP { get; set; }

        public string IndJud { get; set; }
        public string PaisResidExt { get; set; }

        public FatEFDRetencoes Retencoes { get; set; }

        public List<FatEFDInfoProcRet> InfoProcRet { get; set; }


        public List<FatEFDInfoProcJud> InfoProcJud  { get; set; }

        public List<FatEFDInfoPgtoExt>   InfoPgtoExt { get; set; }

    }
}
