/*
 * Defines totals blocks for four period kinds, Dia, Men, Qui and Sem, each a flat record of string
 * amounts plus one nested TotApurTrib object of the same kind, all mapped by Newtonsoft.Json to
 * upper-case keys. Each block repeats one pattern: a CR code, Inf, Calc and Dctf values, the same
 * three again as Susp values, a NatRend and two base values. The nested TotApurTrib types keep
 * only the Inf and Calc pair and its Susp pair, without Dctf. TotApurTribDec has the same
 * four-field shape for Dec. Amounts stay strings, so no sums are computed or checked here.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Requests.Faturamento.EFDReinf.EvtSerie4000.Evt9005
{
    /// <summary>
    /// Dia block; PerApurDia names its period as a raw string.
    /// </summary>
    public class TotApurDia
    {
        [JsonProperty("PERAPURDIA")]
        public string PerApurDia { get; set; }
        [JsonProperty("CRDIA")]
        public string CrDia{ get; set; }
        /// <summary>
        /// Inf, Calc and Dctf are three separate strings for one credit; nothing here compares
        /// them, so a mismatch passes through.
        /// </summary>
        [JsonProperty("VLRCRDIAINF")]
        public string VlrCrDiaInf{ get; set; }
        [JsonProperty("VLRCRDIACALC")]
        public string VlrCrDiaCalc{ get; set; }
        [JsonProperty("VLRCRDIADCTF")]
        public string VlrCrDiaDctf{ get; set; }
        /// <summary>
        /// This Susp trio mirrors the Inf, Calc and Dctf fields above.
        /// </summary>
        [JsonProperty("VLRCRDIASUSPINF")]
        public string VlrCrDiaSuspInf{ get; set; }
        [JsonProperty("VLRCRDIASUSPCALC")]
        public string VlrCrDiaSuspCalc{ get; set; }
        [JsonProperty("VLRCRDIASUSPDCTF")]
        public string VlrCrDiaSuspDctf{ get; set; }
        /// <summary>
        /// Fields are written in declaration order by default, so NatRend appears between the
        /// credit and base values in output; reading does not depend on key order.
        /// </summary>
        [JsonProperty("NATREND")]
        public string NatRend{ get; set; }
        [JsonProperty("VLRBASECRDIA")]
        public string VlrBaseCrDia{ get; set; }
        [JsonProperty("VLRBASECRDIASUSP")]
        public string VlrBaseCrDiaSusp{ get; set; }
        /// <summary>
        /// The nested object reuses key names such as VLRCRDIAINF from this block; they sit in a
        /// separate JSON object, so no key clash arises, but the two copies are not kept in sync.
        /// </summary>
        [JsonProperty("TOTAPURTRIBDIA")]
        public TotApurTribDia TotApurTribDia { get; set; }

    }
    /// <summary>
    /// Unlike Dia, Qui and Sem, the Men block has no PerApur field of its own.
    /// </summary>
    public class TotApurMen
    {
        [JsonProperty("CRMEN")]
        public string CrMen { get; set; }
        [JsonProperty("VLRCRMENINF")]
        public string VlrCrMenInf { get; set; }
        [JsonProperty("VLRCRMENCALC")]
        public string VlrCrMenCalc { get; set; }
        [JsonProperty("VLRCRMENDCTF")]
        public string VlrCrMenDctf { get; set; }
        [JsonProperty("VLRCRMENSUSPINF")]
        public string VlrCrMenSuspInf { get; set; }
        [JsonProperty("VLRCRMENSUSPCALC")]
        public string VlrCrMenSuspCalc { get; set; }
        [JsonProperty("VLRCRMENSUSPDCTF")]
        public string VlrCrMenSuspDctf { get; set; }
        [JsonProperty("NATREND")]
        public string NatRend { get; set; }
        [JsonProperty("VLRBASECRMEN")]
        public string VlrBaseCrMen { get; set; }
        [JsonProperty("VLRBASECRMENSUSP")]
        public string VlrBaseCrMenSusp { get; set; }
        /// <summary>
        /// Null when the key is absent, since no instance is created here.
        /// </summary>
        [JsonProperty("TOTAPURTRIBMEN")]
        public TotApurTribMen TotApurTribMen { get; set; }

    }
    /// <summary>
    /// Qui block, same layout as the Dia block with PerApurQui as its period string.
    /// </summary>
    public class TotApurQui
    {
        [JsonProperty("PERAPURQUI")]
        public string PerApurQui { get; set; }
        [JsonProperty("CRQUI")]
        public string CrQui { get; set; }
        [JsonProperty("VLRCRQUIINF")]
        public string VlrCrQuiInf { get; set; }
        [JsonProperty("VLRCRQUICALC")]
        public string VlrCrQuiCalc { get; set; }
        [JsonProperty("VLRCRQUIDCTF")]
        public string VlrCrQuiDctf { get; set; }
        [JsonProperty("VLRCRQUISUSPINF")]
        public string VlrCrQuiSuspInf { get; set; }
        [JsonProperty("VLRCRQUISUSPCALC")]
        public string VlrCrQuiSuspCalc { get; set; }
        [JsonProperty("VLRCRQUISUSPDCTF")]
        public string VlrCrQuiSuspDctf { get; set; }
        [JsonProperty("NATREND")]
        public string NatRend { get; set; }
        [JsonProperty("VLRBASECRQUI")]
        public string VlrBaseCrQui { get; set; }
        [JsonProperty("VLRBASECRQUISUSP")]
        public string VlrBaseCrQuiSusp { get; set; }
        [JsonProperty("TOTAPURTRIBQUI")]
        public TotApurTribQui TotApurTribQui { get; set; }

    }
    /// <summary>
    /// Sem block, same layout again with PerApurSem.
    /// </summary>
    public class TotApurSem
    {
        [JsonProperty("PERAPURSEM")]
        public string PerApurSem { get; set; }
        [JsonProperty("CRSEM")]
        public string CrSem { get; set; }
        [JsonProperty("VLRCRSEMINF")]
        public string VlrCrSemInf { get; set; }
        [JsonProperty("VLRCRSEMCALC")]
        public string VlrCrSemCalc { get; set; }
        [JsonProperty("VLRCRSEMDCTF")]
        public string VlrCrSemDctf { get; set; }
        [JsonProperty("VLRCRSEMSUSPINF")]
        public string VlrCrSemSuspInf { get; set; }
        [JsonProperty("VLRCRSEMSUSPCALC")]
        public string VlrCrSemSuspCalc { get; set; }
        [JsonProperty("VLRCRSEMSUSPDCTF")]
        public string VlrCrSemSuspDctf { get; set; }
        [JsonProperty("NATREND")]
        public string NatRend { get; set; }
        [JsonProperty("VLRBASECRSEM")]
        public string VlrBaseCrSem { get; set; }
        [JsonProperty("VLRBASECRSEMSUSP")]
        public string VlrBaseCrSemSusp { get; set; }
        [JsonProperty("TOTAPURTRIBSEM")]
        public TotApurTribSem TotApurTribSem { get; set; }

    }
    /// <summary>
    /// Four strings: Inf and Calc, then their Susp pair; the TotApurTrib types below share this
    /// shape.
    /// </summary>
    public class TotApurTribDec
    {
        [JsonProperty("VLRCRDECINF")]
        public string VlrCrDecInf { get; set; }
        [JsonProperty("VLRCRDECCALC")]
        public string VlrCrDecCalc { get; set; }
        [JsonProperty("VLRCRDECSUSPINF")]
        public string VlrCrDecSuspInf { get; set; }
        [JsonProperty("VLRCRDECSUSPCALC")]
        public string VlrCrDecSuspCalc { get; set; }
    }
    /// <summary>
    /// Nested in TotApurDia; holds the Inf, Calc and Susp pairs but not the Dctf values of its
    /// parent.
    /// </summary>
    public class TotApurTribDia
    {
        [JsonProperty("VLRCRDIAINF")]
        public string VlrCrDiaInf { get; set; }
        [JsonProperty("VLRCRDIACALC")]
        public string VlrCrDiaCalc { get; set; }
        [JsonProperty("VLRCRDIASUSPINF")]
        public string VlrCrDiaSuspInf { get; set; }
        [JsonProperty("VLRCRDIASUSPCALC")]
        public string VlrCrDiaSuspCalc { get; set; }
    } 
    /// <summary>
    /// Nested in TotApurMen, with the same four fields.
    /// </summary>
    public class TotApurTribMen
    {
        [JsonProperty("VLRCRMENINF")]
        public string VlrCrMenInf { get; set; }
        [JsonProperty("VLRCRMENCALC")]
        public string VlrCrMenCalc { get; set; }
        [JsonProperty("VLRCRMENSUSPINF")]
        public string VlrCrMenSuspInf { get; set; }
        [JsonProperty("VLRCRMENSUSPCALC")]
        public string VlrCrMenSuspCalc { get; set; }
    }
    /// <summary>
    /// Nested in TotApurQui.
    /// </summary>
    public class TotApurTribQui
    {
        [JsonProperty("VLRCRQUIINF")]
        public string VlrCrQuiInf { get; set; }
        [JsonProperty("VLRCRQUICALC")]
        public string VlrCrQuiCalc { get; set; }
        [JsonProperty("VLRCRQUISUSPINF")]
        public string VlrCrQuiSuspInf { get; set; }
        [JsonProperty("VLRCRQUISUSPCALC")]
        public string VlrCrQuiSuspCalc { get; set; }
    }
    /// <summary>
    /// Nested in TotApurSem.
    /// </summary>
    public class TotApurTribSem
    {
        [JsonProperty("VLRCRSEMINF")]
        public string VlrCrSemInf { get; set; }
        [JsonProperty("VLRCRSEMCALC")]
        public string VlrCrSemCalc { get; set; }
        [JsonProperty("VLRCRSEMSUSPINF")]
        public string VlrCrSemSuspInf { get; set; }
        [JsonProperty("VLRCRSEMSUSPCALC")]
        public string VlrCrSemSuspCalc { get; set; }
    }
}
