namespace MelveLin.DTO.Models.Geral.Cadastro.Usuarios
{
    /// <summary>
    /// The original operation of a counter return: the fiscal code's simple-remittance flag, the
    /// customer's name and the transaction subtype, as ConfiguraRomaneioModulo reads them.
    /// </summary>
    public class ConfiguraRemessaLanreriaModel
    {
        public char? SimplesRemessaLanreria { get; set; }
        public string NomeCliente { get; set; }
        public char? SubtipoTransacao { get; set; }
    }
}
