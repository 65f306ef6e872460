/*
 * Equalizer result per stock item, adding to the base key QtdSugerida, Saldo, Disponivel and
 * QtdEmbalagem, a Transferir char, per-dealer quantities in QtdRevenda, an alternative item with
 * its availability, EstoqueMaximo and DemandaEntrega. Here QtdSugerida may be null, while in
 * PecEqualizadorModel it may not.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class PecEqualizadorResult : PecEqualizadorBaseModel
    {
        public int? QtdSugerida { get; set; }
        public int QtdEmbalagem { get; set; }
        public string Status { get; set; }
        public int? Saldo { get; set; }
        public int Disponivel { get; set; }
        public char Transferir { get; set; }
        public List<PecEqualizadorRevendaModel> QtdRevenda { get; set; }
        public string ItemEstoqueAlternativo { get; set; }
        public double DisponivelAlternativo { get; set; }
        public double EstoqueMaximo { get; set; }
        public double DemandaEntrega { get; set; }
        public string Grupo { get; set; }
        public string Marca { get; set; }
        public string ItemEstoquePub { get; set; }
        public string DesItemEstoque { get; set; }
    }
}
