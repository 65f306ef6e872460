/*
 * Marks messages as read by setting SITUACAO to 'L' on the GER_MENSAGEM rows that match the
 * message timestamp, sender and recipient, then reports Error 0 once the update call returns.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Geral.Modulos
{
    public class GerDefineMensagemComoLidaModulo
    {
        public GerDefineMensagemComoLidaModel GetDefineMensagemComoLida(GerDefineMensagemComoLidaFiltro Filtro)
        {
            // Single quotes in user names are doubled so they stay inside the SQL literals; a null
            // name becomes an empty literal.
            string sql = $@"update GER_MENSAGEM 
                       set SITUACAO = 'L'
                       where DTA_MENSAGEM = {CNPUtils.DataHoraPSql(Filtro.DataMensagem, Conexao.BancoDados())}
                       and USUARIO_ORIGEM = '{Filtro.UsuarioOrigem?.Replace("'", "''")}'
                       and USUARIO_DESTINO = '{Filtro.UsuarioDestino?.Replace("'", "''")}'";

            Conexao.GetInstance().ManipulasiData(sql);
            return new GerDefineMensagemComoLidaModel
            {
                Error = 0
            };
        }
    }
}
