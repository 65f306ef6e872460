namespace MelveLin.DTO.Models.Faturamento
{
    /// <summary>
    /// A bank (FIN_BANCO) linked to a payment term through FAT_REF_CONDICAO_BANCO.
    /// </summary>
    public class ObterListaBancosByCondicaoRS
    {
        public int Revenda { get; set; }
        public int Banco { get; set; }
        public int NroBanco { get; set; }
        public string Agencia { get; set; }
        public string DesBanco { get; set; }
        public string DesAgencia { get; set; }
    }

    /// <summary>
    /// The bank set of a payment term: ListaBancos is a comma list of "revenda;banco" pairs.
    /// </summary>
    public class InserirBancoCondicoesPagamentoRS
    {
        public int Empresa { get; set; }
        public int Condicao { get; set; }
        public string ListaBancos { get; set; }
    }
}
