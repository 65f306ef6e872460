namespace MelveLin.DTO.Models.Veiculo
{
    // codes made out: no file shows them; set to the database's values
    /// <summary>
    /// Which vehicles of a salesperson are listed (VendedorVeiculosReservadosNegociadosRequest.VerificarVeiculos).
    /// </summary>
    public enum padraoNegociadosReservados
    {
        Todos = 0,
        Negociados = 1,
        Reservados = 2
    }

    // codes made out: no file shows them; set to the database's values
    /// <summary>
    /// Which list is read (VendedorVeiculosReservadosNegociadosRequest.indice): the reserved and
    /// negotiated vehicles; any other index reads the reservations in progress.
    /// </summary>
    public enum IndicesVeiculosNegociadosReservados
    {
        VEICULOS_RESERVADOS_NEGOCIADOS = 0
    }
}
