/*
 * Holds one item's ICMS fields in a flat shape. Decimal amounts are set to 0.00m, fields typed
 * double (the P- and AdRem-prefixed ones, except PST) start at 0, and a few code fields start at
 * non-zero values.
 */
using MelveLin.DTO.Attributes;

namespace MelveLin.DTO.Models.Faturamento.NFE.IMPOSTO.ICMS
{
    public class FatIcmsModel //Imposto nsfe-> Icms
    {
        /// <summary>
        /// Orig, Cst and the ModBC fields are ints that read 0 when unset, so an unset code cannot
        /// be told apart from an explicit 0.
        /// </summary>
        public int Orig { get; set; }
        /// <summary>
        /// Cst is an int here, whereas FatPisAliqModel and FatCofinsAliqModel hold Cst as a
        /// decimal.
        /// </summary>
        public int Cst { get; set; }
        public int ModBC { get; set; }
        /// <summary>
        /// Double and decimal do not convert implicitly in C#, so combining a double field such as
        /// PIcms with a decimal one such as VBC needs an explicit cast.
        /// </summary>
        public double PIcms { get; set; }
        public decimal VBC { get; set; } = 0.00m;
        public double AdRemIcms { get; set; }
        public decimal VIcms { get; set; } = 0.00m;
        public decimal QBCMono { get; set; } = 0.00m;
        public decimal VIcmsMono { get; set; } = 0.00m;
        public int ModBCST { get; set; }
        public double PMVAST { get; set; }
        public double PRedBCST { get; set; }
        public decimal VBCST { get; set; } = 0.00m;
        public double PIcmsST { get; set; }
        public decimal VIcmsST { get; set; } = 0.00m;
        public decimal QBCMonoReten { get; set; } = 0.00m;
        public double AdRemIcmsReten { get; set; }
        public decimal VIcmsMonoReten { get; set; } = 0.00m;
        public decimal VIcmsOp { get; set; } = 0.00m;
        public double PDif { get; set; }
        public decimal VIcmsDif { get; set; } = 0.00m;
        public double AdRemICMSDif { get; set; }
        public decimal VIcmsMonoOp { get; set; } = 0.00m;
        public decimal VIcmsMonoDif { get; set; } = 0.00m;
        public decimal QBCMonoDif { get; set; } = 0.00m;
        public double AdRemICMSRet { get; set; }
        public decimal QBCMonoRet { get; set; } = 0.00m;
        public decimal VICMSMonoRet { get; set; } = 0.00m;
        public double PRedBC { get; set; }
        public double PBCOp { get; set; }
        public decimal VBCSTDest { get; set; } = 0.00m;
        /// <summary>
        /// UFST is the only string in the class and stays null until set.
        /// </summary>
        public string UFST { get; set; }
        public decimal VIcmsSTDest { get; set; } = 0.00m;
        /// <summary>
        /// Starts at 101 instead of 0, so a new instance already carries that code.
        /// </summary>
        public int CSOSN { get; set; } = 101;
        public double PCredSN { get; set; }
        public decimal VCredICMSSN { get; set; } = 0.00m;
        public decimal VBCFCP { get; set; } = 0.00m;
        public double PFCP { get; set; }
        public decimal VFCP { get; set; } = 0.00m;
        public decimal VBCFCPST { get; set; } = 0.00m;
        public double PFCPST { get; set; }
        public decimal VFCPST { get; set; } = 0.00m;
        public double PFCPDif { get; set; }
        public decimal VFCPDif { get; set; } = 0.00m;
        public decimal VFCPEfet { get; set; } = 0.00m;
        public decimal VBCFCPSTRet { get; set; } = 0.00m;
        public double PFCPSTRet { get; set; }
        public decimal VFCPSTRet { get; set; } = 0.00m;
        public double PRedBCEfet { get; set; }
        public decimal VBCEfet { get; set; } = 0.00m;
        public double PICMSEfet { get; set; }
        public decimal VICMSEfet { get; set; } = 0.00m;
        public decimal VIcmsDeson { get; set; } = 0.00m;
        /// <summary>
        /// MotDesICMS, MotDesICMSST and MotRedAdRem all start at 9 rather than 0.
        /// </summary>
        public int MotDesICMS { get; set; } = 9;
        public decimal VIcmsSTDeson { get; set; } = 0.00m;
        public int MotDesICMSST { get; set; } = 9;
        public double PRedAdRem { get; set; }
        public int MotRedAdRem { get; set; } = 9;
        public decimal VBCSTRet { get; set; } = 0.00m;
        /// <summary>
        /// PST is a decimal, unlike the other P-prefixed fields, which are doubles.
        /// </summary>
        public decimal PST { get; set; } = 0.00m;
        public decimal VIcmsSubstituto { get; set; } = 0.00m;
        public decimal VIcmsSTRet { get; set; } = 0.00m;
    }
}
