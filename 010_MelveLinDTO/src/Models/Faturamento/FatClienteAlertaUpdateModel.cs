namespace MelveLin.DTO.Models.Faturamento
{
    /// <summary>
    /// Parameters of the FAT_CLIENTE_ALERTA update: the new values of the row and, as
    /// OriginalCliente, OriginalSequencia, the key of the row as it was before the change.
    /// </summary>
    public class FatClienteAlertaUpdateModel : FatClienteAlertaModel
    {
        public FatClienteAlertaUpdateModel(FatClienteAlertaModel registro, FatClienteAlertaBaseModel identificadorRegistro)
        {
            Cliente = registro.Cliente;
            Sequencia = registro.Sequencia;
            DtaFim = registro.DtaFim;
            DtaInicio = registro.DtaInicio;
            Inativo = registro.Inativo;
            Mensagem = registro.Mensagem;
            OriginalCliente = identificadorRegistro.Cliente;
            OriginalSequencia = identificadorRegistro.Sequencia;
        }

        public int OriginalCliente { get; set; }
        public int OriginalSequencia { get; set; }
    }
}
