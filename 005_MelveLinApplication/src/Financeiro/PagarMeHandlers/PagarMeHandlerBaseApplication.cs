using MelveLin.Financeiro.Responses;
using MelveLin.DTO.Models.Faturamento;

namespace MelveLin.Application.Financeiro.PagarMeHandlers;

/// <summary>
/// Classe base abstrata para handlers de resposta do Pagarme.
/// </summary>
/// <typeparam name="T">Tipo de modelo de resposta do Pagarme.</typeparam>
public abstract class PagarMeHandlerBaseApplication<T> : IPagarMeHandlerApplication where T : class
{
    /// <summary>
    /// Construtor da classe PagarMeHandlerBaseApplication.
    /// </summary>
    /// <param name="response">Objeto de resposta do Pagarme a ser convertido para o tipo desejado.</param>
    protected PagarMeHandlerBaseApplication(PagarMeResponse response)
    {
        // Serializes the response and deserializes it again, so that model is a T copy built from
        // the same JSON fields.
        string jsonPayload = Newtonsoft.Json.JsonConvert.SerializeObject(response);
        model = Newtonsoft.Json.JsonConvert.DeserializeObject<T>(jsonPayload)!;
    }

    protected readonly T model;
    /// <summary>
    /// Método abstrato para executar a lógica de processamento do handler.
    /// </summary>
    public abstract void Run();
}
