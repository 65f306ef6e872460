namespace MelveLin.DTO.Models.Faturamento
{
    /// <summary>
    /// Parameters of the FAT_CLIENTE_PERIODO_TROCA update: the new values of the row and, as
    /// OriginalCliente, OriginalModelo, the key of the row as it was before the change.
    /// </summary>
    public class FatClientePeriodoTrocaUpdateModel : FatClientePeriodoTrocaModel
    {
        public FatClientePeriodoTrocaUpdateModel(FatClientePeriodoTrocaModel registro, FatClientePeriodoTrocaBaseModel identificadorRegistro)
        {
            KmTroca = registro.KmTroca;
            DiasTroca = registro.DiasTroca;
            Cliente = registro.Cliente;
            Modelo = registro.Modelo;
            OriginalCliente = identificadorRegistro.Cliente;
            OriginalModelo = identificadorRegistro.Modelo;
        }

        public int OriginalCliente { get; set; }
        public string OriginalModelo { get; set; }
    }
}
