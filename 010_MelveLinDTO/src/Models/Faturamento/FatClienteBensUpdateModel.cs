namespace MelveLin.DTO.Models.Faturamento
{
    /// <summary>
    /// Parameters of the FAT_CLIENTE_BENS update: the new values of the row and, as
    /// OriginalCliente, OriginalSequencia, the key of the row as it was before the change.
    /// </summary>
    public class FatClienteBensUpdateModel : FatClienteBensModel
    {
        public FatClienteBensUpdateModel(FatClienteBensModel registro, FatClienteBensBaseModel identificadorRegistro)
        {
            Cliente = registro.Cliente;
            Sequencia = registro.Sequencia;
            Descricao = registro.Descricao;
            Tipo = registro.Tipo;
            Valatual = registro.Valatual;
            Valonus = registro.Valonus;
            OriginalCliente = identificadorRegistro.Cliente;
            OriginalSequencia = identificadorRegistro.Sequencia;
        }

        public int OriginalCliente { get; set; }
        public int OriginalSequencia { get; set; }
    }
}
