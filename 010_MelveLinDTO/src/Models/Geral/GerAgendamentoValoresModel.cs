/*
 * One offered value in the Valores list of GerAgendamentoOpcoesGeracaoModel.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class GerAgendamentoValoresModel
    {

        public string Valor { get; set; }

    }

}
