/*
 * Models for changing an OfiIndustrializacao record, including its key fields.
 * OfiIndustrializacaoEstruturaUpdateModel holds the new data and the identifier of the existing
 * row side by side. The update model's constructor merges the two: it keeps the old Empresa,
 * Revenda and NroOs as the Original properties next to the new values, so both keys travel in one
 * object. OfiIndustrializacaoParametrosModel is a two-field key that OfiParametroIndModel
 * inherits.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class OfiIndustrializacaoUpdateModel : OfiIndustrializacaoModel
    {
        /// <summary>
        /// These take their values from registroOriginal and differ from Empresa, Revenda and NroOs
        /// only when the key itself is being changed.
        /// </summary>
        public int OriginalEmpresa { get; set; }
        public int OriginalRevenda { get; set; }
        public int OriginalNroOs { get; set; }

        /// <summary>
        /// Copies the listed properties one by one from registroBase, so any property not on this
        /// list keeps its default. A null argument throws NullReferenceException.
        /// </summary>
        public OfiIndustrializacaoUpdateModel(OfiIndustrializacaoModel registroBase, OfiIndustrializacaoBaseModel registroOriginal)
        {
            OriginalEmpresa = registroOriginal.Empresa;
            Empresa = registroBase.Empresa;
            OriginalRevenda = registroOriginal.Revenda;
            Revenda = registroBase.Revenda;
            OriginalNroOs = registroOriginal.NroOs;
            NroOs = registroBase.NroOs;
            TipoTransacao = registroBase.TipoTransacao;
            TipoIndustrializacao = registroBase.TipoIndustrializacao;
            Situacao = registroBase.Situacao;
            DtaInicio = registroBase.DtaInicio;
            DtaTermino = registroBase.DtaTermino;
            TipoProduto = registroBase.TipoProduto;
            ItemEstoque = registroBase.ItemEstoque;
            Veiculo = registroBase.Veiculo;
            DesProduto = registroBase.DesProduto;
            Qtde = registroBase.Qtde;
            ContatoNfFec = registroBase.ContatoNfFec;
            VlrPrevistoVenda = registroBase.VlrPrevistoVenda;
        }
    }

    public class OfiIndustrializacaoEstruturaUpdateModel
    {
        public OfiIndustrializacaoModel NovosDadosRegistro { get; set; }
        public OfiIndustrializacaoBaseModel IdentificadorRegistro { get; set; }
    }

    public class OfiIndustrializacaoParametrosModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
    }
}
