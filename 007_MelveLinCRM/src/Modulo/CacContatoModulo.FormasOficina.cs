using System;
using System.Data;
using MelveLin.DTO.Interfaces.CRM;
using MelveLin.DTO.Models.CRM;
using MelveLin.Infra.Modulos;

namespace MelveLin.CRM.Modulo
{
    public partial class CacContatoModulo : BaseModulo, ICacContatoModulo
    {
        /// <summary>
        /// The named form of NovoContato used by the workshop visits: each argument goes, in order, to
        /// the parameter of the full form at the same place (origem = Situacao, assunto = Des_Contato,
        /// tipoOrigem = Ativo_Passivo, solicitacao = Origem, departamento = Departamento, tipo = Tipo,
        /// subTipo = Sub_Tipo, usuario = Usuario, usuarioAbertura = Encaminhado, cliente = Cliente,
        /// metodoContato = Forma, origemTrafego = Origem_Trafego); transacao is the transaction type
        /// (tipoTransacao) of the contact.
        /// </summary>
        public int NovoContato(string origem, string assunto, string tipoOrigem, string solicitacao, int departamento,
            long tipo, long subTipo, int usuario, int usuarioAbertura, int cliente, int metodoContato, int? origemTrafego,
            int empresa, int revenda, string transacao, IDbTransaction transaction = null)
        {
            return NovoContato(origem, assunto, tipoOrigem, solicitacao, departamento, tipo, subTipo, usuario,
                usuarioAbertura, cliente, metodoContato, origemTrafego, empresa, revenda, tipoTransacao: transacao, transaction: transaction);
        }

        /// <summary>
        /// Sets the contact's situation and clears its closing date (DTA_FECHAMENTO), as when a
        /// contact is reopened.
        /// </summary>
        public int UpdateCacContatoSituacao(int empresa, int revenda, long contato, string situacao, IDbTransaction transaction)
        {
            return UpdateCacContatoSituacao(empresa, revenda, contato, situacao, null, transaction);
        }

        /// <summary>
        /// Updates the situation, closing date and result of the request's own contact (not of the
        /// contacts whose origin it is).
        /// </summary>
        public void AtualizaCacContatoSituacaoFechamentoResultado(AtualizaSituacaoFechamentoResultadoRequest request, IDbTransaction transaction = null)
        {
            AtualizaCacContatoSituacaoFechamentoResultado(request, false, transaction);
        }
    }
}
