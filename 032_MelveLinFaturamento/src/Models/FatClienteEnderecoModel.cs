namespace MelveLin.Faturamento.Models
{
    /// <summary>
    /// One address of a customer (FAT_CLIENTE_ENDERECO), as FatClienteEnderecoModulo reads it;
    /// DescricaoTipoVia is filled only by the full read, which joins GER_TIPOVIA.
    /// </summary>
    public class FatClienteEnderecoModel
    {
        public int Cliente { get; set; }
        public int Numero { get; set; }
        public string TipoVia { get; set; }
        public string DescricaoTipoVia { get; set; }
        public string Logradouro { get; set; }
        public string Complemento { get; set; }
        public string Bairro { get; set; }
        public string CEP { get; set; }
        public string Municipio { get; set; }
        public string Uf { get; set; }
        public string InscricaoEstadual { get; set; }
        public string Ativo { get; set; }
    }
}
