namespace MelveLin.DTO.Models.Faturamento
{
    /// <summary>
    /// Parameters of the FAT_CLIENTE_ORIGEM update: the new values of the row and, as
    /// OriginalCliente, OriginalEmpresa, OriginalRevenda, OriginalOrigem, the key of the row as it was before the change.
    /// </summary>
    public class FatClienteOrigemUpdateModel : FatClienteOrigemModel
    {
        public FatClienteOrigemUpdateModel(FatClienteOrigemModel registro, FatClienteOrigemBaseModel identificadorRegistro)
        {
            Cliente = registro.Cliente;
            Empresa = registro.Empresa;
            Revenda = registro.Revenda;
            Origem = registro.Origem;
            OriginalCliente = identificadorRegistro.Cliente;
            OriginalEmpresa = identificadorRegistro.Empresa;
            OriginalRevenda = identificadorRegistro.Revenda;
            OriginalOrigem = identificadorRegistro.Origem;
        }

        public int OriginalCliente { get; set; }
        public int OriginalEmpresa { get; set; }
        public int OriginalRevenda { get; set; }
        public int OriginalOrigem { get; set; }
    }
}
