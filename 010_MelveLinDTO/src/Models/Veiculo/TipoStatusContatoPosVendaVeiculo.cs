namespace MelveLin.DTO.Models.Veiculo
{
    // codes made out: no file shows them; set to the database's values
    /// <summary>
    /// Survey type (CAC_AGENDA_PESQUISA.TIPO_PESQUISA) of the vehicle after-sales contact that
    /// GravaContatoPosVenda.FechaContatoPosVenda closes when a delivery is unscheduled; the
    /// vehicle sale surveys ("V") are the types 2 and 12.
    /// </summary>
    public enum TipoStatusContatoPosVendaVeiculo
    {
        Desmarcado = 2
    }
}
