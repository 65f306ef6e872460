namespace MelveLin.DTO.Models.Veiculo;

/// <summary>
/// Status codes of the vehicle reservation replies (BeltaroException statusCode): a yes/no
/// question for the user is 208 (ValidarComUsuario, as ConfiguracoesComunsDeDialogo.PerguntaSimNao
/// is sent); a message after which the screen consults again is a message for the user.
/// </summary>
public enum TipoRetornoReserva
{
    // codes made out: no file shows them; set to the database's values
    NOVA_CONSULTA = 412,
    PERGUNTA_SIM_NAO = 208
}
