namespace MelveLin.DTO.Results.Fabrica.Ixrano
{
    /// <summary>
    /// A SCA_ORDEM_SERVICO_DETALHE row as written: the order type as its id
    /// (ID_TIPO_ORDEM_SERVICO) instead of its code.
    /// </summary>
    public class ScaOrdemServicoDetalheIdModel
    {
        public int IdTipoOrdemServico { get; set; }
        public int IdOsDetalhe { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public int NroOs { get; set; }
        public string IxranoAssistance { get; set; }
        public char AlocarChecklist { get; set; }
    }
}
