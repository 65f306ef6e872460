/*
 * A single object held by FatEFDInfoPgto.Retencoes, with ten string properties in pairs named
 * VlrBaseX and VlrX, where X is IR, Agreg, CSLL, Cofins or PP.
 */
namespace MelveLin.DTO.Models.Faturamento.EFDReinf.EvtSerie4000.Evt4020 {
    public class FatEFDRetencoes {

        public string VlrBaseIR { get; set; }
        public string VlrIR { get; set; }


        /// <summary>
        /// Assigned by callers when building the payment line.
        /// </summary>
        public string VlrBaseAgreg { get; set; }

        public string VlrAgreg { get; set; }

        public string VlrBaseCSLL { get; set; }
        public string VlrCSLL { get; set; }

        public string VlrBaseCofins { get; set; }
        public string VlrCofins { get; set; }

        public string VlrBasePP { get; set; }
        public string VlrPP { get; set; }

    }
}
