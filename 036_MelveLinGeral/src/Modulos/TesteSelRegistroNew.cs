/*
 * Returns a paged list of messages whose situation is 'N', each with the sender's name. It hands
 * the base SQL and the caller's request to SQLPaginacao, which runs the query.
 */
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models.Geral.Cadastro.Usuarios;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Model;

namespace MelveLin.Geral.Modulos
{
    public class TesteSelRegistroNew : BaseModulo
    {
        public SQLPaginacaoResultado<MensagemUsuario> ConsultaCorreio(SQLPaginacaoRequest<MensagemUsuarioFiltro, object> request)
        {

            // The base query joins messages to their sender and keeps only situation 'N'. It has
            // no condition on the recipient column, which is still returned as UsuarioDestino.
            string sql = @" Select GM.DTA_MENSAGEM as DataMensagem,  
                               GM.USUARIO_ORIGEM as UsuarioOrigem, 
                               GM.ASSUNTO as Assunto,  
                               GM.MENSAGEM as Mensagem, 
                               GU.NOME as UsuarioOrigemNome, 
                               GM.SITUACAO as Situacao, 
                               GM.USUARIO_DESTINO as UsuarioDestino
                          from GER_MENSAGEM GM 
                          inner join GER_USUARIO GU on (GM.USUARIO_ORIGEM = GU.USUARIO) 
                          where (GM.SITUACAO = 'N') ";

            SQLPaginacao sqlPaginacao = new SQLPaginacao();

            // Passes the request, the base SQL, a true flag and the message date column name to
            // the paging helper.
            return sqlPaginacao.SQLPaginationExecute<MensagemUsuarioFiltro, object, MensagemUsuario>(request, sql,
                                                                                                        true,
                                                                                                        "GM.DTA_MENSAGEM");

        }
    }
}
