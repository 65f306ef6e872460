namespace MelveLin.DTO.Models.Geral
{
    /// <summary>
    /// A finished movement of a vehicle joined to its transaction type and customer, as
    /// FuncoesGerais reads it to find whose property a vehicle of the inventory is.
    /// </summary>
    public class FatMovimentoCapaVeiculoTipoTransacaoCliente
    {
        public char Tipo { get; set; }
        public char SubTipoTransacao { get; set; }
        public int Cliente { get; set; }
        public string FisJur { get; set; }
    }
}
