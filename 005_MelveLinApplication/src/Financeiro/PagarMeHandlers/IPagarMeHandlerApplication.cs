namespace MelveLin.Application.Financeiro.PagarMeHandlers;

/// <summary>
/// Handler de um evento do Pagar.me recebido pelo proxy WebSocket; PagarMeUtils.MapeiaMensagem
/// escolhe o handler pelo tipo do evento e a fila executa Run.
/// </summary>
public interface IPagarMeHandlerApplication
{
    void Run();
}
