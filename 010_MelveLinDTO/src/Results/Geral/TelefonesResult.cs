/*
 * Phone kinds 1 to 5; SMS is 5, listed after Outros at 4.
 */
namespace MelveLin.DTO.Results.Geral;

public enum TelefonesResult
{
    Residencial = 1,
    Celular = 2,
    Comercial = 3,
    Outros = 4,
    SMS = 5
}
