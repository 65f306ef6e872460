namespace MelveLin.DTO.Models.Geral
{
    public class PecEqualizadorResult
    {
        public int ItemEstoque { get; set; }
        public int? QtdSugerida { get; set; }
        public int QtdEmbalagem { get; set; }
        public int Empresa { get; set; }
        public string Status { get; set; }
        public int? Saldo { get; set; }
        public int Disponivel { get; set; }
        public char Transferir { get; set; }
        public int Revenda { get; set; }
        public List<PecEqualizadorRevendaModel> QtdRevenda { get; set; }
        public string ItemEstoqueAlternativo { get; set; }
        public double DisponivelAlternativo { get; set; }
        public string EstoqueMaximo { get; set; }
        public string DemandaEntrega { get; set; }
        public string Grupo { get; set; }
        public string Marca { get; set; }
        public string ItemEstoquePub { get; set; }
        public string DesItemEstoque { get; set; }
    }
}
