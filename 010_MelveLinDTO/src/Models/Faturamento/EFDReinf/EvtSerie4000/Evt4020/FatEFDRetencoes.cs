namespace MelveLin.DTO.Models.Faturamento.EFDReinf.EvtSerie4000.Evt4020 {
    /// <summary>
    /// Withholding block of a 4020 payment line.
    /// </summary>
    public class FatEFDRetencoes {

        public string VlrBaseIR { get; set; }
        public string VlrIR { get; set; }


        /// <summary>
        /// Get-only with no initializer in this class, so callers cannot assign it.
        /// </summary>
        public string VlrBaseAgreg { get; }

        public string VlrAgreg { get; }

        public string VlrBaseCSLL { get; }
        public string VlrCSLL { get; }

        public string VlrBaseCofins { get; }
        public string VlrCofins { get; }

        public string VlrBasePP { get; }
        public string VlrPP { get; }

    }
}
