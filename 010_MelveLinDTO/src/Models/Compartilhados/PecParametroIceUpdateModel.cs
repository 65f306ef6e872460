/*
 * Builds an update record for PecParametroIceModel by copying every listed field of the new record
 * and taking the old Empresa and Revenda from a PecParametroIceBaseModel.
 */
using MelveLin.DTO.Models.Geral;

namespace MelveLin.DTO.Models.Compartilhados
{
    /// <summary>
    /// Carries the new field values together with the original Empresa/Revenda, so a row whose key changed can still
    /// be found by its old key.
    /// </summary>
    public class PecParametroIceUpdateModel : PecParametroIceModel
    {
        public int OriginalEmpresa { get; set; }
        public int OriginalRevenda { get; set; }

        /// <summary>
        /// Both arguments are dereferenced, so a null for either throws NullReferenceException.
        /// Example: old key 1/2 and new record 1/3 yield OriginalEmpresa 1, OriginalRevenda 2,
        /// Empresa 1, Revenda 3. Members of PecParametroIceModel not assigned here keep their
        /// defaults, so a field added there must also be copied here.
        /// </summary>
        public PecParametroIceUpdateModel(PecParametroIceModel registroBase, PecParametroIceBaseModel registroOriginal)
        {
            OriginalEmpresa = registroOriginal.Empresa;
            OriginalRevenda = registroOriginal.Revenda;
            Empresa = registroBase.Empresa;
            Revenda = registroBase.Revenda;
            CodigoPecaInicio = registroBase.CodigoPecaInicio;
            CodigoPecaFim = registroBase.CodigoPecaFim;
            QuantidadeInicio = registroBase.QuantidadeInicio;
            QuantidadeFim = registroBase.QuantidadeFim;
            ValorInicio = registroBase.ValorInicio;
            ValorFim = registroBase.ValorFim;
            LinhasCabecalho = registroBase.LinhasCabecalho;
            DiretorioPadrao = registroBase.DiretorioPadrao;
            ValorUtilizar = registroBase.ValorUtilizar;
            IdentificadorRegistroPecas = registroBase.IdentificadorRegistroPecas;
            ExtensaoPadrao = registroBase.ExtensaoPadrao;
            LayoutImportacaoSelrozo = registroBase.LayoutImportacaoSelrozo;
        }
    }
}
