/*
 * Message directions 0 to 3, plus alias names that share those four values.
 */
namespace MelveLin.DTO.Models.Recapagem
{
    public enum MensagemDirecao : int
    {
        Controle = 0,
        Entrada = 1,
        Saida = 2,
        Solicitacao = 3,

        // Other names the integration modules use for the same four directions.
        NAO_INFORMADO = Controle,
        /// <summary>
        /// Because aliases share values, Enum.ToString or Enum.GetName on 0 can return Controle,
        /// NAO_INFORMADO or PROCESSAMENTO, so compare values and not name text.
        /// </summary>
        PROCESSAMENTO = Controle,
        ENTRADA = Entrada,
        RESPOSTA = Entrada,
        RetornoSolicitacao = Entrada,
        ParaSistema = Entrada,
        ParaInterno = Entrada,
        SAIDA = Saida,
        ENVIO = Saida,
        Envio = Saida,
        ParaFinanceiro = Saida,
        CONSULTA = Solicitacao,
        REQUISICAO = Solicitacao,
        Requisicao = Solicitacao
    }
}
