namespace MelveLin.DTO.Models.Pecas
{
    /// <summary>
    /// What the purchase order screen enables and shows, worked out from the order's Comlink
    /// quotation state.
    /// </summary>
    public class ControleTelaOrdemCompra
    {
        public bool AbilitaBtnIncluirPeca { get; set; }
        public bool AbilitaBtnExcluirPeca { get; set; }
        public bool AbilitaBtnGerarCotacaoComlink { get; set; }
        public tblFornecedoresCotados TblFornecedoresCotados { get; set; }
    }

    /// <summary>
    /// Columns of the quoted suppliers table: the value and the days columns are hidden while the
    /// quotation is not answered yet.
    /// </summary>
    public class tblFornecedoresCotados
    {
        public bool ExibeColValor { get; set; }
        public bool ExibeColValDias { get; set; }
    }
}
