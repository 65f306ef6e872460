/*
 * Retreading notification kinds 0 to 5, with alias names; aliases such as Sucesso and Atualizacao
 * are equal to CRIARCLIENTE and ALTERARCLIENTE.
 */
namespace MelveLin.DTO.Models.Recapagem
{
    public enum TipoNotificacao : int
    {
        CRIAROS = 0,
        ALTERAROS = 1,
        CRIARCLIENTE = 2,
        ALTERARCLIENTE = 3,
        NOTASRECEPCAO = 4,
        NOTASDEVOLUCAO = 5,

        // Other names the retreading modules use for the same kinds.
        CriarOS = CRIAROS,
        AberturaOS = CRIAROS,
        AlterarOS = ALTERAROS,
        /// <summary>
        /// CancelamentoOS equals ALTERAROS, so a switch cannot hold separate cases for a
        /// cancellation and an edit; both reach the same case.
        /// </summary>
        CancelamentoOS = ALTERAROS,
        CriarCliente = CRIARCLIENTE,
        Sucesso = CRIARCLIENTE,
        AlterarCliente = ALTERARCLIENTE,
        Atualizacao = ALTERARCLIENTE,
        NotasRecepcao = NOTASRECEPCAO,
        NFRecap = NOTASRECEPCAO,
        NotasDevolucao = NOTASDEVOLUCAO,
        NFDevol = NOTASDEVOLUCAO

    }
}
