namespace MelveLin.DTO.Models.Faturamento
{
    /// <summary>
    /// Parameters of the FAT_CLIENTE_SEGMENTO update: the new values of the row and, as
    /// OriginalCliente, OriginalSegmento, the key of the row as it was before the change.
    /// </summary>
    public class FatClienteSegmentoUpdateModel : FatClienteSegmentoModel
    {
        public FatClienteSegmentoUpdateModel(FatClienteSegmentoModel registro, FatClienteSegmentoBaseModel identificadorRegistro)
        {
            DesSegmento = registro.DesSegmento;
            Cliente = registro.Cliente;
            Segmento = registro.Segmento;
            OriginalCliente = identificadorRegistro.Cliente;
            OriginalSegmento = identificadorRegistro.Segmento;
        }

        public int OriginalCliente { get; set; }
        public int OriginalSegmento { get; set; }
    }
}
