namespace MelveLin.DTO.Models.Faturamento
{
    /// <summary>
    /// Parameters of the FAT_CLIENTE_PAGTO update: the new values of the row and, as
    /// OriginalCliente, OriginalEmpresa, OriginalCondicao, the key of the row as it was before the change.
    /// </summary>
    public class FatClientePagtoUpdateModel : FatClientePagtoModel
    {
        public FatClientePagtoUpdateModel(FatClientePagtoModel registro, FatClientePagtoBaseModel identificadorRegistro)
        {
            Cliente = registro.Cliente;
            Empresa = registro.Empresa;
            Condicao = registro.Condicao;
            PreLiberada = registro.PreLiberada;
            OriginalCliente = identificadorRegistro.Cliente;
            OriginalEmpresa = identificadorRegistro.Empresa;
            OriginalCondicao = identificadorRegistro.Condicao;
        }

        public int OriginalCliente { get; set; }
        public int OriginalEmpresa { get; set; }
        public int OriginalCondicao { get; set; }
    }
}
