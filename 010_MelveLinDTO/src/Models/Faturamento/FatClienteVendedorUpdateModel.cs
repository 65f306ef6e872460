namespace MelveLin.DTO.Models.Faturamento
{
    /// <summary>
    /// Parameters of the FAT_CLIENTE_VENDEDOR update: the new values of the row and, as
    /// OriginalCliente, OriginalEmpresa, OriginalRevenda, OriginalVendedor, the key of the row as it was before the change.
    /// </summary>
    public class FatClienteVendedorUpdateModel : FatClienteVendedorModel
    {
        public FatClienteVendedorUpdateModel(FatClienteVendedorModel registro, FatClienteVendedorBaseModel identificadorRegistro)
        {
            Cliente = registro.Cliente;
            Vendedor = registro.Vendedor;
            Empresa = registro.Empresa;
            Revenda = registro.Revenda;
            Departamento = registro.Departamento;
            DtaInclusao = registro.DtaInclusao;
            CarteiraVep = registro.CarteiraVep;
            OriginalCliente = identificadorRegistro.Cliente;
            OriginalEmpresa = identificadorRegistro.Empresa;
            OriginalRevenda = identificadorRegistro.Revenda;
            OriginalVendedor = identificadorRegistro.Vendedor;
        }

        public int OriginalCliente { get; set; }
        public int OriginalEmpresa { get; set; }
        public int OriginalRevenda { get; set; }
        public int OriginalVendedor { get; set; }
    }
}
