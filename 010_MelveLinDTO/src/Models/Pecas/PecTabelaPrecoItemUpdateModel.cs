namespace MelveLin.DTO.Models.Pecas
{
    /// <summary>
    /// Parameters of an UPDATE of PEC_TABELA_PRECO_ITEM: the new values (registro) under their own
    /// names and the key of the row to change (identificadorRegistro) as Original*.
    /// </summary>
    public class PecTabelaPrecoItemUpdateModel : PecTabelaPrecoItemModel
    {
        public int OriginalEmpresa { get; set; }
        public int OriginalTabela { get; set; }
        public int OriginalItemEstoque { get; set; }

        public PecTabelaPrecoItemUpdateModel()
        {
        }

        public PecTabelaPrecoItemUpdateModel(PecTabelaPrecoItemModel registro, PecTabelaPrecoItemBaseModel identificadorRegistro)
        {
            OriginalEmpresa = identificadorRegistro.Empresa;
            OriginalTabela = identificadorRegistro.Tabela;
            OriginalItemEstoque = identificadorRegistro.ItemEstoque;

            Empresa = registro.Empresa;
            Tabela = registro.Tabela;
            ItemEstoque = registro.ItemEstoque;
            Preco = registro.Preco;
            DtaPrecoAtual = registro.DtaPrecoAtual;
        }
    }
}
