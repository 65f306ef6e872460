/*
 * Runs the checks that stop a contact's atendimento from being changed or cancelled. Each check
 * throws a BeltaroException with HTTP code 412 when its condition fails. The public checks are
 * independent and can be called in any order. Each one queries through DbContext, using the
 * contact's identification model to supply the :Empresa, :Revenda and :Contato parameters. When
 * servicoAgendado is true, the romaneio and providência checks first record an internal mail
 * message explaining why automatic cancellation was not done, and then throw.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Infra.Modulos;

namespace MelveLin.Pecas.Modulos
{
    public class PecConsultaCondicoesNoAtendimentoBalcaoModulo : BaseModulo
    {
        /// <summary>
        /// Every rejection raised in this class carries this HTTP code, 412 (Precondition Failed).
        /// </summary>
        public const int CodigoStatusWarning = 412;

        public void VerificaAtendimentoFinalizado(DadosIdentificacaoAtendimentoModel infoContato)
        {
            var query = "SELECT SITUACAO FROM CAC_CONTATO WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND CONTATO = :Contato";
            // A null result means no CAC_CONTATO row matched the three keys; any situation other
            // than 'F' passes without error.
            char? situacao = DbContext.ExecuteScalar<char?>(query, infoContato);

            if (situacao == null)
                throw new BeltaroException($"Contato {infoContato.Contato} não existe em {infoContato.Empresa}.{infoContato.Revenda}", httpCode: CodigoStatusWarning);

            // Situation 'F' marks the atendimento as closed, so any further change is refused.
            if (situacao == 'F')
                throw new BeltaroException("Atendimento fechado, não poderá mais ser alterado!", httpCode: CodigoStatusWarning);
        }

        public void VerificaItensRomaneio(DadosIdentificacaoAtendimentoModel infoContato, bool servicoAgendado)
        {
            // COALESCE turns "no rows" into 0, so a contact with no PEC_PECA_BALCAO lines passes;
            // only a positive total of QTDE_ROMANEIO blocks.
            var query = "SELECT COALESCE(SUM(QTDE_ROMANEIO), 0) FROM PEC_PECA_BALCAO WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND ATENDE_BALCAO = :Contato";

            if (DbContext.ExecuteScalar<double>(query, infoContato) > 0)
            {
                // The message has to be written before the throw, because the throw ends the
                // method.
                if (servicoAgendado)
                    GravaMensagemCancelamentoNaoRealizado(infoContato, "Necessário emitir romaneio de devolução!");

                throw new BeltaroException("Necessário emitir romaneio de devolução!", httpCode: CodigoStatusWarning);
            }
        }

        private void GravaMensagemCancelamentoNaoRealizado(DadosIdentificacaoAtendimentoModel infoContato, string motivo)
        {
            // When BuscaGerenteUsuario returns null, 0 is passed on as the manager.
            int usuarioGerente = UsuariosModulo.BuscaGerenteUsuario(infoContato.Usuario) ?? 0;
            var clienteAtendimentoModulo = new ClienteAtendimentoModulo();
            var infoCliente = clienteAtendimentoModulo.DadosClienteContato(infoContato);

            // A period is appended after motivo, so "Necessário emitir romaneio de devolução!"
            // ends up as "...realizado. Necessário emitir romaneio de devolução!.", followed by
            // contact, user and client lines separated by \n.
            string mensagem = $"Cancelamento automático não foi realizado. {motivo}." +
                $"\nContato: {infoContato.Contato}" +
                $"\nUsuário do atendimento: {infoContato.Usuario} - {UsuariosModulo.BuscaNomeDoUsuario(infoContato.Usuario)}" +
                $"\nCliente: {infoCliente.Cliente} - {infoCliente.Nome} ";

            Geral.Modulos.GerMensagemCorreioInterno.GravaMensagem(infoContato.Usuario, usuarioGerente, "Cancelamento Automático Atendimentos Vencidos", mensagem);
        }

        public void VerificaItensComProvidenciaDeCompra(DadosIdentificacaoAtendimentoModel infoContato, bool servicoAgendado)
        {
            var query = @"SELECT PIE.ITEM_ESTOQUE_PUB NomeItemEstoque 
                        FROM PEC_ITEM_ESTOQUE PIE, OFI_PECA_PENDENTE OPP
                        WHERE PIE.ITEM_ESTOQUE = OPP.ITEM_ESTOQUE
                        AND PIE.EMPRESA = OPP.EMPRESA
                        AND OPP.EMPRESA = :Empresa 
                        AND OPP.REVENDA = :Revenda 
                        AND OPP.CONTATO = :Contato
                        AND OPP.STATUS_PROVIDENCIA NOT IN (7, 8, 9) ";

            // The join on EMPRESA and ITEM_ESTOQUE yields the public item code for each
            // pending-part row of the contact whose status is outside the excluded set.
            var itens = DbContext.ObterLista<ItemEstoquePubModel>(query, infoContato);

            // A null or empty list means nothing blocks the atendimento, and the method returns
            // normally.
            if (itens != null && itens.Count > 0)
            {
                var concat = "";
                var listaItensSemSolicitacaoPendente = "";

                foreach (var item in itens)
                {
                    // The separator starts empty and becomes ", " after the first item, so items A
                    // and B produce "A, B" with no leading comma.
                    listaItensSemSolicitacaoPendente += concat + item.NomeItemEstoque;
                    concat = ", ";
                }

                // The PEC_PARAMETRO flag only chooses the wording of the message; the method
                // throws in both branches.
                if (ParametroVerificaCompraPendente(infoContato))
                    listaItensSemSolicitacaoPendente = "O atendimento não pode ser cancelado, pois há solicitação de providência para os itens: " + listaItensSemSolicitacaoPendente;
                else
                    listaItensSemSolicitacaoPendente = "Existe solicitação de providência para os itens: " + listaItensSemSolicitacaoPendente;

                if (servicoAgendado)
                    GravaMensagemCancelamentoNaoRealizado(infoContato, listaItensSemSolicitacaoPendente);
                throw new BeltaroException(listaItensSemSolicitacaoPendente, httpCode: CodigoStatusWarning);
            }
        }

        private bool ParametroVerificaCompraPendente(IdentificadorBaseAtendimentoModel infoContato)
        {
            var query = "SELECT VERIFICAR_COMPRAS_PENDENTES FROM PEC_PARAMETRO WHERE EMPRESA = :Empresa AND REVENDA = :Revenda";
            char? paramentro = DbContext.ExecuteScalar<char?>(query, infoContato);

            // Only 'S' counts as enabled; a missing row (null) or any other character gives false.
            return paramentro == null ? false : paramentro == 'S';
        }
    }
}
