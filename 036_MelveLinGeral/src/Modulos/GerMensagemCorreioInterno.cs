/*
 * Writes an unread internal mail row (SITUACAO 'N') into GER_MENSAGEM through the shared Conexao
 * connection. Before inserting, it reads the latest timestamp for the same sender and recipient
 * pair and moves the new timestamp forward if needed.
 */
using System;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils;
using MelveLin.Infra.Modulos;

namespace MelveLin.Geral.Modulos
{
    public class GerMensagemCorreioInterno : BaseModulo
    {
        /// <summary>
        /// Grava uma mensagem no campo CORREIO INTERNO (GER_MENSAGEM)
        /// </summary>
        public static void GravaMensagem(int usuarioOrigem, int usuarioDestino, string assunto, string mensagem)
        {
            // Milliseconds are dropped, and a timestamp less than one second after the latest one,
            // or earlier than it, becomes that latest time plus one second. With a latest of
            // 10:00:05 and a current time of 10:00:05.700, truncation gives 10:00:05, the
            // difference is zero, and 10:00:06 is stored.
            DateTime data = DateTime.Now;
            data = data.AddMilliseconds(-data.Millisecond);
            var ultimaMsg = AchaDataMensagemMaisRecente(usuarioOrigem, usuarioDestino);
            if (data - ultimaMsg < new TimeSpan(0, 0, 1))
                data = ultimaMsg.AddSeconds(1);
            string sql = $@"INSERT INTO GER_MENSAGEM (
                    DTA_MENSAGEM, USUARIO_ORIGEM, USUARIO_DESTINO,
                    ASSUNTO, MENSAGEM, SITUACAO )
                VALUES ( 
                    {CNPUtils.DataHoraPSql(data, Conexao.BancoDados())},
                    {usuarioOrigem},
                    {usuarioDestino},
                    '{assunto?.Replace("'", "''")}',
                    '{mensagem?.Replace("'", "''")}',
                    'N') ";
            Conexao.GetInstance().ManipulasiData(sql);

        }

        private static DateTime AchaDataMensagemMaisRecente(int usuarioOrigem, int usuarioDestino)
        {
            string sqlMax = $@"SELECT MAX(DTA_MENSAGEM) FROM GER_MENSAGEM
                        WHERE USUARIO_ORIGEM = {usuarioOrigem} 
                        AND USUARIO_DESTINO = {usuarioDestino} ";

            return Conexao.GetInstance().GetScalar<DateTime>(sqlMax);
        }
    }

}
