namespace MelveLin.DTO.Models.Faturamento
{
    /// <summary>
    /// Parameters of the FAT_CLIENTE_REGIAO update: the new values of the row and, as
    /// OriginalCliente, OriginalRegiao, the key of the row as it was before the change.
    /// </summary>
    public class FatClienteRegiaoUpdateModel : FatClienteRegiaoModel
    {
        public FatClienteRegiaoUpdateModel(FatClienteRegiaoModel registro, FatClienteRegiaoBaseModel identificadorRegistro)
        {
            Cliente = registro.Cliente;
            Regiao = registro.Regiao;
            OriginalCliente = identificadorRegistro.Cliente;
            OriginalRegiao = identificadorRegistro.Regiao;
        }

        public int OriginalCliente { get; set; }
        public int OriginalRegiao { get; set; }
    }
}
