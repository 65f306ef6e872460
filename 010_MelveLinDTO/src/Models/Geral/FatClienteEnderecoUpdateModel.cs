namespace MelveLin.DTO.Models.Geral
{
    /// <summary>
    /// Parameters of the FAT_CLIENTE_ENDERECO update: the new values of the address and, as
    /// OriginalCliente and OriginalNroEndereco, the key of the row as it was before the change.
    /// </summary>
    public class FatClienteEnderecoUpdateModel : FatClienteEnderecoCompletoModel
    {
        public FatClienteEnderecoUpdateModel(FatClienteEnderecoCompletoModel registro, FatClienteEnderecoBaseModel identificadorRegistro)
        {
            Cliente = registro.Cliente;
            NroEndereco = registro.NroEndereco;
            TipoVia = registro.TipoVia;
            Logradouro = registro.Logradouro;
            Complemento = registro.Complemento;
            Bairro = registro.Bairro;
            Cep = registro.Cep;
            Municipio = registro.Municipio;
            Uf = registro.Uf;
            InscricaoEstadual = registro.InscricaoEstadual;
            Ativo = registro.Ativo;
            OriginalCliente = identificadorRegistro.Cliente;
            OriginalNroEndereco = identificadorRegistro.NroEndereco;
        }

        public int OriginalCliente { get; set; }
        public int OriginalNroEndereco { get; set; }
    }
}
