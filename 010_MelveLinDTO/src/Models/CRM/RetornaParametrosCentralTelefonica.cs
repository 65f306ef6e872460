namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// The telephone exchange settings loaded for a user (CentralTelefonicaModulo.AtualizaParametros):
    /// extension, allowed operations, branch, seller, whether the exchange is active, area code,
    /// account, exchange id, route, whether the settings may be changed and the exchange type.
    /// </summary>
    public class RetornaParametrosCentralTelefonica
    {
        public TRamal Ramal { get; set; }
        public TOperacoesCentral Operacoes { get; set; }
        public TLoja Loja { get; set; }
        public int VendedorUsuario { get; set; }
        public bool CentralAtiva { get; set; }
        public int DDD { get; set; }
        public string Conta { get; set; }
        public int IDCentral { get; set; }
        public string Rota { get; set; }
        public bool PermiteAtualizar { get; set; }
        public TTipoCentral TipoCentral { get; set; }
    }
}
