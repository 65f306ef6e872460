/*
 * Models the response to a sent EFD-Reinf batch, from the batch level down to per-event totals.
 * FatEvtRetencoesFonteModel holds the reception data, response code, FatEFDOcorrencia list, the
 * sent and returned XML and a FatEFDRetornoEventos list. Each FatEFDRetornoEventos has a slot for
 * four return shapes, which share IdLote, IdeEvento, IdeContri, IdeRecRetorno and InfoRecEv and
 * differ only in their totals part. Totals come in Men, Qui, Dec, Sem and Dia variants, each with
 * its own Trib subtotal class. VerificaSeExisteRegistros is a separate flag holder for existence
 * checks.
 */
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Faturamento.EFDReinf.EvtSerie4000.Evt9005
{
    public class FatEvtRetencoesFonteModel
    {
        private string _DtPerApur;

        /// <summary>
        /// Same read rule as the event models: the stored text is parsed with ToDateTime and
        /// returned as year, hyphen and two-digit month; FatEFDIdeEvento.PerApur further down is a
        /// plain string and is not reformatted.
        /// </summary>
        public string PerApur
        {
            get { return _DtPerApur.ToDateTime().Year + "-" + (_DtPerApur.ToDateTime().ToString("MM")); }
            set { _DtPerApur = value; }
        }
        public string TpInsc { get; set; }
        public string NrInsc { get; set; }
        /// <summary>
        /// Non-nullable DateTime, so a missing reception time reads as DateTime.MinValue rather
        /// than null.
        /// </summary>
        public DateTime DhRecepcao { get; set; }
        public string VersaoAplicativoRecepcao { get; set; }
        public string ProtocoloEnvio { get; set; }
        /// <summary>
        /// A string here, while the per-event FatEFDIdeStatus.CdRetorno is an int, so comparing the
        /// two needs a conversion on one side.
        /// </summary>
        public string CdResposta { get; set; }
        public string DescResposta { get; set; }
        /// <summary>
        /// Batch-level occurrences; event-level ones sit in FatEFDIdeStatus.RegOcorr under
        /// different field names.
        /// </summary>
        public List<FatEFDOcorrencia> Ocorrencias { get; set; }
        public string VersaoAplicativoProcessamentoLote { get; set; }
        public string IdeTransmissor { get; set; }
        public List<FatEFDRetornoEventos> RetornoEventos { get; set; }
        /// <summary>
        /// Holds the sent and returned XML as raw text next to the parsed fields, with nothing here
        /// keeping the two in step.
        /// </summary>
        public string XmlEnv { get; set; }
        public string XmlRet { get; set; }
    }

    public class FatEFDOcorrencia
    {
        public string Tipo { get; set; }
        public string Localizacao { get; set; }
        public string Codigo { get; set; }
        public string Descricao { get; set; }
    }

    /// <summary>
    /// One returned event; its four shape properties are independent, each starts as null, and
    /// nothing here limits how many are set.
    /// </summary>
    public class FatEFDRetornoEventos
    {
        public string Id { get; set; }
        public string EvtDupl { get; set; }
        public FatEFDEvtRetCons EvtRetCons { get; set; }
        public FatEFDEvtRet EvtRet { get; set; }
        public FatEFDEvtTotal EvtTotal { get; set; }
        public FatEFDEvtTotalContrib EvtTotalContrib { get; set; }
    }

    /// <summary>
    /// The only shape carrying FatEFDInfoCrCnr and FatEFDInfoTotalCr, both of which hold single
    /// totals objects rather than lists.
    /// </summary>
    public class FatEFDEvtRetCons
    {
        public string IdLote { get; set; }
        public FatEFDIdeEvento IdeEvento { get; set; }
        public FatEFDIdeContri IdeContri { get; set; }
        public FatEFDIdeRecRetorno IdeRecRetorno { get; set; }
        public FatEFDInfoRecEv InfoRecEv { get; set; }
        public FatEFDInfoCrCnr InfoCrCnr { get; set; }
        public FatEFDInfoTotalCr InfoTotalCr { get; set; }
    }

    /// <summary>
    /// One instance per period variant; compare FatEFDIdeEstab, which holds lists of the same
    /// types.
    /// </summary>
    public class FatEFDInfoTotalCr
    {
        public FatEFDTotApurMen TotApurMen { get; set; }
        public FatEFDTotApurQui TotApurQui { get; set; }
        public FatEFDTotApurDec TotApurDec { get; set; }
        public FatEFDTotApurSem TotApurSem { get; set; }
        public FatEFDTotApurDia TotApurDia { get; set; }
    }

    public class FatEFDIdeRecRetorno
    {
        public FatEFDIdeStatus IdeStatus { get; set; }
    }

    public class FatEFDIdeEvento
    {
        public string PerApur { get; set; }
    }

    public class FatEFDIdeContri
    {
        public string TpInsc { get; set; }
        public string NrInsc { get; set; }
    }

    /// <summary>
    /// FatEFDEvtRet and FatEFDEvtTotal have identical members, so a mapping written for one fits
    /// the other.
    /// </summary>
    public class FatEFDEvtRet
    {
        public string IdLote { get; set; }
        public FatEFDIdeEvento IdeEvento { get; set; }
        public FatEFDIdeContri IdeContri { get; set; }
        public FatEFDIdeRecRetorno IdeRecRetorno { get; set; }
        public FatEFDInfoRecEv InfoRecEv { get; set; }
        public FatEFDInfoTotal InfoTotal { get; set; }
    }

    public class FatEFDEvtTotal
    {
        public string IdLote { get; set; }
        public FatEFDIdeEvento IdeEvento { get; set; }
        public FatEFDIdeContri IdeContri { get; set; }
        public FatEFDIdeRecRetorno IdeRecRetorno { get; set; }
        public FatEFDInfoRecEv InfoRecEv { get; set; }
        public FatEFDInfoTotal InfoTotal { get; set; }
    }

    /// <summary>
    /// Differs from FatEFDEvtTotal only in carrying FatEFDInfoTotalContrib instead of
    /// FatEFDInfoTotal.
    /// </summary>
    public class FatEFDEvtTotalContrib
    {
        public string IdLote { get; set; }
        public FatEFDIdeEvento IdeEvento { get; set; }
        public FatEFDIdeContri IdeContri { get; set; }
        public FatEFDIdeRecRetorno IdeRecRetorno { get; set; }
        public FatEFDInfoRecEv InfoRecEv { get; set; }
        public FatEFDInfoTotalContrib InfoTotalContrib { get; set; }
    }

    /// <summary>
    /// Shares its first three strings with FatEFDInfoCrCnr but holds RTom, RPrest and RRecRepAd
    /// directly instead of period totals.
    /// </summary>
    public class FatEFDInfoTotalContrib
    {
        public string NrRecArqBase { get; set; }
        public string IndeExistInfo { get; set; }
        public string IdentEscritDctf { get; set; }
        public FatEFDRTom RTom { get; set; }
        public FatEFDRPrest RPrest { get; set; }
        public List<FatEFDRRecRepAd> RRecRepAd { get; set; }
    }

    /// <summary>
    /// CdRetorno is an int, so an unset status reads as 0 and cannot be told apart from a returned
    /// 0.
    /// </summary>
    public class FatEFDIdeStatus
    {
        public int CdRetorno { get; set; }
        public string DescRetorno { get; set; }
        public List<FatEFDRegOcorrs> RegOcorr { get; set; }
    }

    public class FatEFDRegOcorrs
    {
        public string TpOcorr { get; set; }
        public string LocalErroAviso { get; set; }
        public string CodResp { get; set; }
        public string DscResp { get; set; }
    }

    public class FatEFDInfoCrCnr
    {
        public string NrRecArqBase { get; set; }
        public string IndeExistInfo { get; set; }
        public string IdentEscritDctf { get; set; }
        public FatEFDTotApurMen TotApurMen { get; set; }
        public FatEFDTotApurQui TotApurQui { get; set; }
        public FatEFDTotApurDec TotApurDec { get; set; }
        public FatEFDTotApurSem TotApurSem { get; set; }
        public FatEFDTotApurDia TotApurDia { get; set; }
    }

    /// <summary>
    /// DhProcess is a non-nullable DateTime and reads as DateTime.MinValue when not filled.
    /// </summary>
    public class FatEFDInfoRecEv
    {
        public string NrProtLote { get; set; }
        public DateTime DhProcess { get; set; }
        public string TpEv { get; set; }
        public string IdEv { get; set; }
        public string Hash { get; set; }
        public string NrProtEntr { get; set; }
    }

    /// <summary>
    /// Holds a single FatEFDIdeEstab, not a list, so one instance covers one establishment.
    /// </summary>
    public class FatEFDInfoTotal
    {
        public string NrRecArqBase { get; set; }
        public FatEFDIdeEstab IdeEstab { get; set; }
    }

    /// <summary>
    /// Unlike FatEFDInfoTotalCr, every period variant here is a list, so one establishment can
    /// carry several totals per variant; RTom and RPrest stay single while RRecRepAd is a list.
    /// </summary>
    public class FatEFDIdeEstab
    {
        public string TpInsc { get; set; }
        public string NrInsc { get; set; }
        public string NrInscBenef { get; set; }
        public string NmBenef { get; set; }
        public List<FatEFDTotApurMen> TotApurMen { get; set; }
        public List<FatEFDTotApurQui> TotApurQui { get; set; }
        public List<FatEFDTotApurDec> TotApurDec { get; set; }
        public List<FatEFDTotApurSem> TotApurSem { get; set; }
        public List<FatEFDTotApurDia> TotApurDia { get; set; }
        public FatEFDRTom RTom { get; set; }
        public FatEFDRPrest RPrest { get; set; }
        public List<FatEFDRRecRepAd> RRecRepAd { get; set; }
    }

    public class FatEFDRRecRepAd
    {
        public string CnpjAssocDesp { get; set; }
        public string VlrTotalRep { get; set; }
        public string CrRecRepAd { get; set; }
        public string VlrCrRecRepAd { get; set; }
        public string VlrCrRecRepAdSusp { get; set; }
    }

    /// <summary>
    /// InfoCrTom lists code-and-value entries for this record, each with a suspended counterpart.
    /// </summary>
    public class FatEFDRTom
    {
        public string CnpjPrestador { get; set; }
        public string Cno { get; set; }
        public string VlrTotalBaseRet { get; set; }
        public List<FatEFDInfoCrTom> InfoCrTom { get; set; }
    }

    public class FatEFDInfoCrTom
    {
        public string CrTom { get; set; }
        public string VlrCrTom { get; set; }
        public string VlrCrTomSusp { get; set; }
    }

    public class FatEFDRPrest
    {
        public string TpInscTomador { get; set; }
        public string NrInscTomador { get; set; }
        public string VlrTotalBaseRet { get; set; }
        public string VlrTotalRetPrinc { get; set; }
        public string VlrTotalRetAdic { get; set; }
        public string VlrTotalNRetPrinc { get; set; }
        public string VlrTotalNRetAdic { get; set; }
    }

    /// <summary>
    /// The Men variant is the only one without its own period field; Qui, Dec, Sem and Dia each
    /// carry a PerApur field of their own.
    /// </summary>
    public class FatEFDTotApurMen
    {
        public string CrMen { get; set; }

        //valor devido de acordo com as informações  do  evento
        public string VlrCrMenInf { get; set; }
        public string VlrCrMenCalc { get; set; }
        public string VlrCrMenDctf { get; set; }
        public string VlrCrMenSuspInf { get; set; }
        public string VlrCrMenSuspCalc { get; set; }
        public string VlrCrMenSuspDctf { get; set; }
        public string NatRend { get; set; }
        public string VlrBaseCrMen { get; set; }
        public string VlrBaseCrMenSusp { get; set; }
        public FatEFDTotApurTribMen TotApurTribMen { get; set; }
    }

    /// <summary>
    /// Holds strings, as does FatEFDTotApurTribDec, while the Qui, Sem and Dia Trib classes hold
    /// float, so the five cannot share one mapping routine.
    /// </summary>
    public class FatEFDTotApurTribMen
    {
        public string VlrCrMenInf { get; set; }
        public string VlrCrMenCalc { get; set; }
        public string VlrCrMenSuspInf { get; set; }
        public string VlrCrMenSuspCalc { get; set; }
    }

    public class FatEFDTotApurQui
    {
        public string PerApurQui { get; set; }
        public string CrQui { get; set; }

        public string VlrCrQuiInf { get; set; }
        public string VlrCrQuiCalc { get; set; }
        public string VlrCrQuiDctf { get; set; }
        public string VlrCrQuiSuspInf { get; set; }
        public string VlrCrQuiSuspCalc { get; set; }
        public string VlrCrQuiSuspDctf { get; set; }
        public string NatRend { get; set; }
        public string VlrBaseCrQui { get; set; }
        public string VlrBaseCrQuiSusp { get; set; }
        public FatEFDTotApurTribQui TotApurTribQui { get; set; }
    }

    /// <summary>
    /// Float values, unlike the string amounts in the matching FatEFDTotApurQui, so moving a value
    /// between them needs a parse or format step.
    /// </summary>
    public class FatEFDTotApurTribQui
    {
        public float VlrCrQuiInf { get; set; }
        public float VlrCrQuiCalc { get; set; }
        public float VlrCrQuiSuspInf { get; set; }
        public float VlrCrQuiSuspCalc { get; set; }
    }

    public class FatEFDTotApurDec
    {
        public string PerApurDec { get; set; }
        public string CrDec { get; set; }
        public string VlrCrDecInf { get; set; }
        public string VlrCrDecCalc { get; set; }
        public string VlrCrDecDctf { get; set; }
        public string VlrCrDecSuspInf { get; set; }
        public string VlrCrDecSuspCalc { get; set; }
        public string VlrCrDecSuspDctf { get; set; }
        public string NatRend { get; set; }
        public string VlrBaseCrDec { get; set; }
        public string VlrBaseCrDecSusp { get; set; }
        public FatEFDTotApurTribDec TotApurTribDec { get; set; }
    }

    /// <summary>
    /// String fields, matching FatEFDTotApurTribMen rather than the float-typed Trib classes.
    /// </summary>
    public class FatEFDTotApurTribDec
    {
        public string VlrCrDecInf { get; set; }
        public string VlrCrDecCalc { get; set; }
        public string VlrCrDecSuspInf { get; set; }
        public string VlrCrDecSuspCalc { get; set; }
    }

    public class FatEFDTotApurSem
    {
        public string PerApurSem { get; set; }
        public string CrSem { get; set; }
        public string VlrCrSemInf { get; set; }
        public string VlrCrSemCalc { get; set; }
        public string VlrCrSemDctf { get; set; }
        public string VlrCrSemSuspInf { get; set; }
        public string VlrCrSemSuspCalc { get; set; }
        public string VlrCrSemSuspDctf { get; set; }
        public string NatRend { get; set; }
        public string VlrBaseCrSem { get; set; }
        public string VlrBaseCrSemSusp { get; set; }
        public FatEFDTotApurTribSem TotApurTribSem { get; set; }
    }

    /// <summary>
    /// Same float shape as FatEFDTotApurTribQui.
    /// </summary>
    public class FatEFDTotApurTribSem
    {
        public float VlrCrSemInf { get; set; }
        public float VlrCrSemCalc { get; set; }
        public float VlrCrSemSuspInf { get; set; }
        public float VlrCrSemSuspCalc { get; set; }
    }

    public class FatEFDTotApurDia
    {
        public string PerApurDia { get; set; }
        public string CrDia { get; set; }
        public string VlrCrDiaInf { get; set; }
        public string VlrCrDiaCalc { get; set; }
        public string VlrCrDiaDctf { get; set; }
        public string VlrCrDiaSuspInf { get; set; }
        public string VlrCrDiaSuspCalc { get; set; }
        public string VlrCrDiaSuspDctf { get; set; }
        public string NatRend { get; set; }
        public string VlrBaseCrDia { get; set; }
        public string VlrBaseCrDiaSusp { get; set; }
        public FatEFDTotApurTribDia TotApurTribDia { get; set; }
    }

    /// <summary>
    /// Float fields, like the Qui and Sem Trib classes.
    /// </summary>
    public class FatEFDTotApurTribDia
    {
        public float VlrCrDiaInf { get; set; }
        public float VlrCrDiaCalc { get; set; }
        public float VlrCrDiaSuspInf { get; set; }
        public float VlrCrDiaSuspCalc { get; set; }
    }

    /// <summary>
    /// Existence flags for an event return: an IdEvtRet and two booleans.
    /// </summary>
    public class VerificaSeExisteRegistros
    {
        public int IdEvtRet { get; set; }
        public Boolean ExisteRegEvtRet { get; set; }
        public Boolean ExisteRegEfdEventos { get; set; }

        /// <summary>
        /// Empty constructor, so a new instance has IdEvtRet 0 and both flags false until assigned.
        /// </summary>
        public VerificaSeExisteRegistros()
        {

        }
    }
}
