using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using System.Collections.Generic;

namespace MelveLin.Pecas.Modulos
{
    /// <summary>
    /// Changing the transaction type of the counter service.
    /// </summary>
    public partial class AtendimentoBalcaoModulo
    {
        /// <summary>
        /// Answer to the transaction change question on the retained ICMS (ICMS ST): the items' retained ICMS is worked
        /// out again for the new transaction; without it the retained ICMS is cleared.
        /// </summary>
        private const int PerguntaTransacaoIcmsRetido = 5;

        /// <summary>
        /// Puts the service (contact and items) on the new transaction type and works the taxes and totals out again
        /// with the answers given (RespostasPerguntas).
        /// </summary>
        public void RealizaAlteracaoTransacao(ResultadoSelRegistroTransacao transacao)
        {
            if (BuscaDadosTransacao(transacao.TipoTransacao) == null)
            {
                throw new BeltaroException($"Tipo de transação [{transacao.TipoTransacao}] não cadastrado.", "", null, CodigoStatusWarning);
            }

            new CacContatoModulo().AlterarTipoTransacao(transacao.Empresa, transacao.Revenda, transacao.Contato, transacao.TipoTransacao);

            const string sql = @"UPDATE PEC_PECA_BALCAO
                                    SET TIPO_TRANSACAO = :TipoTransacao,
                                        USUARIO = :Usuario
                                  WHERE EMPRESA = :Empresa
                                    AND REVENDA = :Revenda
                                    AND ATENDE_BALCAO = :Contato";

            DbContext.Execute(sql, new { transacao.TipoTransacao, transacao.Usuario, transacao.Empresa, transacao.Revenda, transacao.Contato });

            List<int> respostas = transacao.RespostasPerguntas ?? new List<int>();
            RecalculaICMSRetido(transacao.Empresa, transacao.Revenda, transacao.Contato, !respostas.Contains(PerguntaTransacaoIcmsRetido), true);
            RecalculaIR(transacao.Empresa, transacao.Revenda, transacao.Contato);
            Totaliza(transacao.Empresa, transacao.Revenda, transacao.Contato);
        }
    }
}
