/*
 * Scania processing kind; PesquisaProximoAgendamento (0) is also the default value.
 */
namespace MelveLin.DTO.Requests.Fabrica.Scania;

public enum ScaTipoProcessamento
{
    PesquisaProximoAgendamento = 0,
    ProcessaArquivo = 1
}
