namespace MelveLin.DTO.Models.Pecas
{
    /// <summary>
    /// Carries the new field values together with the original Empresa/Tabela, so a row whose key changed can still
    /// be found by its old key.
    /// </summary>
    public class PecTabelaPrecoUpdateModel : PecTabelaPrecoModel
    {
        public int OriginalEmpresa { get; set; }
        public int OriginalTabela { get; set; }

        public PecTabelaPrecoUpdateModel(PecTabelaPrecoModel registroBase, PecTabelaPrecoBaseModel registroOriginal)
        {
            OriginalEmpresa = registroOriginal.Empresa;
            OriginalTabela = registroOriginal.Tabela;
            Empresa = registroBase.Empresa;
            Tabela = registroBase.Tabela;
            Descricao = registroBase.Descricao;
        }
    }
}
