/*
 * Builds an update record from new values and the original key, keeping the old Empresa and
 * OrigemTrafego beside the new ones so both stay available when those key fields change.
 */
using MelveLin.Utils.Model;
using MelveLin.DTO.Models;

namespace MelveLin.DTO.Models.CRM
{
    public class CacOrigemTrafegoUpdateModel : OrigemTrafegoModel
    {
        /// <summary>
        /// Both arguments are dereferenced at once, so passing null for either throws
        /// NullReferenceException.
        /// </summary>
        public CacOrigemTrafegoUpdateModel(OrigemTrafegoModel registroBase, CacOrigemTrafegoBaseModel registroOriginal)
        {
            // The Original pair comes from registroOriginal and the plain pair from registroBase;
            // renaming OrigemTrafego 5 to 7 gives OriginalOrigemTrafego 5 and OrigemTrafego 7.
            this.OriginalEmpresa = registroOriginal.Empresa;
            this.Empresa = registroBase.Empresa;
            this.OriginalOrigemTrafego = registroOriginal.OrigemTrafego;
            this.OrigemTrafego = registroBase.OrigemTrafego;

            // Every other field is taken from registroBase; a field added to OrigemTrafegoModel
            // stays at its default here unless it is also copied.
            this.DesOrigemTrafego = registroBase.DesOrigemTrafego;
            this.CodigoH3s = registroBase.CodigoH3s;
            this.CodigoMyhonda = registroBase.CodigoMyhonda;
            this.NumeroEntradaChamada = registroBase.NumeroEntradaChamada;
            this.InativoConsultas = registroBase.InativoConsultas;
            this.AtivoPassivo = registroBase.AtivoPassivo;
            this.TipoMidia = registroBase.TipoMidia;
            this.SufixoMidia = registroBase.SufixoMidia;
            this.DtaInicial = registroBase.DtaInicial;
            this.DtaFinal = registroBase.DtaFinal;
        }

        public int OriginalEmpresa { get; set; }
        public int OriginalOrigemTrafego { get; set; }
    }
}
