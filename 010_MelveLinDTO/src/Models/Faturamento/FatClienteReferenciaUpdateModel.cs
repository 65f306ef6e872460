namespace MelveLin.DTO.Models.Faturamento
{
    /// <summary>
    /// Parameters of the FAT_CLIENTE_REFERENCIA update: the new values of the row and, as
    /// OriginalCliente, OriginalSequencia, the key of the row as it was before the change.
    /// </summary>
    public class FatClienteReferenciaUpdateModel : FatClienteReferenciaModel
    {
        public FatClienteReferenciaUpdateModel(FatClienteReferenciaModel registro, FatClienteReferenciaBaseModel identificadorRegistro)
        {
            Cliente = registro.Cliente;
            Sequencia = registro.Sequencia;
            Contato = registro.Contato;
            Ddd = registro.Ddd;
            Nome = registro.Nome;
            Parecer = registro.Parecer;
            Telefone = registro.Telefone;
            Tipo = registro.Tipo;
            OriginalCliente = identificadorRegistro.Cliente;
            OriginalSequencia = identificadorRegistro.Sequencia;
        }

        public int OriginalCliente { get; set; }
        public int OriginalSequencia { get; set; }
    }
}
