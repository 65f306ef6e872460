/*
 * Holds an EFD-Reinf event whose payments are grouped by NatRend with no beneficiary fields: the
 * IdeNat list holds FatIdeNat groups, each with FatInfoPgto payments, each of which may list
 * FatInfoProcRet entries. SelectIdeNat repeats the group shape with an Id_IdePgto added. Amounts
 * are kept as strings and only DtFG is typed as a date.
 */
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Faturamento.EFDReinf.EvtSerie4000.Evt4040
{
    public class FatEvtBenefNaoIdentificadoModel
    {
        private string _DtPerApur;

        public string Id { get; set; }
        public string IndRetif { get; set; }
        public string NrRecibo { get; set; }
        /// <summary>
        /// Reformats on every read: the stored text goes through ToDateTime and comes out as year,
        /// hyphen and two-digit month, while the setter keeps the raw text.
        /// </summary>
        public string PerApur
        {
            get { return _DtPerApur.ToDateTime().Year + "-" + (_DtPerApur.ToDateTime().ToString("MM")); }
            set { _DtPerApur = value; }
        }
        public string TpAmb { get; set; }
        public string ProcEmi { get; set; }
        public string VerProc { get; set; }
        public string TpInsc { get; set; }
        public string NrInsc { get; set; }

        public string TpInscEstab { get; set; }
        public string NrInscEstab { get; set; }
        public List<FatIdeNat> IdeNat { get; set; }
    }

    public class FatIdeNat
    {
        public string NatRend { get; set; }
        public List<FatInfoPgto> InfoPgto { get; set; }
    }

    public class SelectIdeNat
    {
        public string Id_IdePgto { get; set; }
        public string NatRend { get; set; }
        public List<FatInfoPgto> InfoPgto { get; set; }
    }

    public class FatInfoPgto
    {
        /// <summary>
        /// Non-nullable, so an unassigned value reads as DateTime.MinValue.
        /// </summary>
        public DateTime DtFG { get; set; }
        public string VlrLiq { get; set; }
        public string VlrBaseIr { get; set; }
        public string VlrIr { get; set; }
        public string Descr { get; set; }
        public List<FatInfoProcRet> InfoProcRet { get; set; }
    }

    public class FatInfoProcRet
    {
        public string TpProcRet { get; set; }
        public string NrProcRet { get; set; }
        public string CodSusp { get; set; }
        public string VlrBaseSuspIr { get; set; }
        public string VlrNIr { get; set; }
        public string VlrDepIr { get; set; }
    }
}
