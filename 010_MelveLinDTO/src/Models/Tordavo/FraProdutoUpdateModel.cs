namespace MelveLin.DTO.Models.Tordavo
{
    /// <summary>
    /// Parameters of the FRA_PRODUTO update: the new values of the product and, as
    /// OriginalIdFraProduto, the key of the row as it was before the change.
    /// </summary>
    public class FraProdutoUpdateModel
    {
        public FraProdutoUpdateModel(FraProdutoModel registro, FraProdutoBaseModel identificadorRegistro)
        {
            IdFraProduto = registro.IdFraProduto;
            Id = registro.Id;
            ProdutoId = registro.ProdutoId;
            Partnumber = registro.Partnumber;
            IdFraMarca = registro.IdFraMarca;
            IdFraGrupo = registro.IdFraGrupo;
            IdFraFamilia = registro.IdFraFamilia;
            IdFraSistema = registro.IdFraSistema;
            Descricao = registro.Descricao;
            DescricaoAplicacao = registro.DescricaoAplicacao;
            OriginalIdFraProduto = identificadorRegistro.IdFraProduto;
        }

        public long IdFraProduto { get; set; }
        public string Id { get; set; }
        public string ProdutoId { get; set; }
        public string Partnumber { get; set; }
        public int IdFraMarca { get; set; }
        public int IdFraGrupo { get; set; }
        public int IdFraFamilia { get; set; }
        public int IdFraSistema { get; set; }
        public string Descricao { get; set; }
        public string DescricaoAplicacao { get; set; }
        public long OriginalIdFraProduto { get; set; }
    }
}
