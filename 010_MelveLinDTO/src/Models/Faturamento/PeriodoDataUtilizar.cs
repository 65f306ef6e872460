namespace MelveLin.DTO.Models.Faturamento
{
    /// <summary>
    /// Which date the period of FatMovimentoVeiculoNfVendaCigParametrosModel.PeriodoDataUtilizar
    /// filters on: 0 vehicle delivery, 1 vehicle sale (exit of the invoice), 2 vehicle transfer
    /// (document date of a third-party exit).
    /// </summary>
    public enum PeriodoDataUtilizar
    {
        DataEntrega = 0,
        DataSaida = 1,
        DataDocumento = 2
    }
}
