/*
 * Builds an operation update by copying the new values from registroBase and the prior key from
 * registroOriginal into the Original* properties.
 */
using System;

namespace MelveLin.DTO.Models.Faturamento
{
    public class FatOperacaoUpdateModel : FatOperacaoModel
    {
        public Int32 OriginalEmpresa { get; set; }

        public Int32 OriginalRevenda { get; set; }

        public Int32 OriginalOperacao { get; set; }

        public FatOperacaoUpdateModel(FatOperacaoModel registroBase, FatOperacaoBaseModel registroOriginal)
        {
            OriginalEmpresa = registroOriginal.Empresa;
            Empresa = registroBase.Empresa;

            OriginalRevenda = registroOriginal.Revenda;
            Revenda = registroBase.Revenda;

            OriginalOperacao = registroOriginal.Operacao;
            Operacao = registroBase.Operacao;

            // DtaOperacao is the only non-key field, so this one line copies the whole payload.
            DtaOperacao = registroBase.DtaOperacao;
        }
    }
}
